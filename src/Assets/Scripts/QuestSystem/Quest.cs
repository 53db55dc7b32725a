/*
 * Tracks progress toward a threshold for one quest type. The quest counts as complete once the
 * count reaches the threshold, and it stays complete because the count only grows.
 */
using UnityEngine;


namespace Assets.Scripts.QuestSystem {
    public class Quest {

        private QuestType myType;

        private int currentCount;

        private int thresholdValue;

        public Quest(QuestType type, int threshold) {
            this.myType = type;
            this.currentCount = 0;
            this.thresholdValue = threshold;
        }

        public QuestType TypeOfQuest {
            get {
                return myType;
            }
        }

        public int CurrentCount {
            get {
                return currentCount;
            }
        }

        public int ThresholdValue {
            get {
                return thresholdValue;
            }
        }

        public bool IsCompleted {
            get {
                // A threshold of zero or less makes the quest complete from the start.
                return currentCount >= thresholdValue;
            }
        }

        public void Increment(int count) {
            // Zero or negative amounts are ignored, so currentCount never decreases.
            if (count > 0) {
                currentCount += count;
            }
        }

    }
}
