/*
 * Holds quests in first-in, first-out order, capped at the capacity given to the constructor.
 * Enqueues past the cap are silently dropped. Progress tokens go to every queued quest of the
 * matching type.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Assets.Scripts.QuestSystem {
    public class QuestLog {

        private int maxQuestCount;

        private Queue<Quest> questQueue;

        public QuestLog(int capacity) {
            questQueue = new Queue<Quest>(capacity);
            maxQuestCount = capacity;
        }

        public Quest[] Quests {
			get {
				// ToArray returns a new array, oldest quest first. Quest is a class, so the
				// elements are the same objects as in the queue.
				return questQueue.ToArray();
			}
        }

        public int MaxQuests {
            get {
                return maxQuestCount;
            }
        }

        public int QuestCount {
            get {
                return questQueue.Count;
            }
        }

        public void EnqueueQuest(QuestType type, int threshold) {
            if (questQueue.Count < maxQuestCount) {
                Quest quest = new Quest(type, threshold);
                questQueue.Enqueue(quest);
            }
        }

        public Quest DequeueQuest() {
			// Dequeue throws InvalidOperationException when the log is empty.
			return questQueue.Dequeue ();
        }

        public bool IsQuestComplete(int index) {
			// Index 0 is the oldest quest; an index out of range throws.
			return questQueue.ToArray() [index].IsCompleted;
        }

        public void ProcessTokens(QuestType type, int amount) {
			Quest[] quests = questQueue.ToArray ();

			for (int i = 0; i < quests.Length; i++) {
				if (quests [i].TypeOfQuest == type) {
					// Incrementing the array element updates the queued quest, because both refer
					// to the same object.
					quests[i].Increment (amount);
				}
			}
        }

    }
}
