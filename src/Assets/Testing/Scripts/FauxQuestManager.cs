/*
 * Serves quest data from inspector fields through the QuestManagerBase interface and keeps a
 * one-quest QuestLog in step with message-bus events. Start registers the system-event receiver.
 * Then, unless the shared QuestState reports today's reward as claimed, it either queues a fresh
 * quest or reloads the saved one and replaces it if expired. Token messages feed the log, and
 * expiry messages replace the quest and announce an update. OnDestroy removes the receiver that
 * Start added.
 */
using Assets.Scripts.QuestSystem;
using Assets.Scripts.Rewards;
using Assets.Scripts.UI.Quests;
using UnityEngine;
using MessageBus = Assets.Utilities.MessageBus;

namespace Assets.Testing.Scripts
{
    public class FauxQuestManager : QuestManagerBase
    {
        [SerializeField]
        private QuestType typeOfQuest = QuestType.EnemyQuest;
        [SerializeField]
        private int thresholdValue = 100;
        [SerializeField]
        private int currentCount = 0;
        [SerializeField]
        private float daysToComplete = 1;
        [SerializeField]
        private bool hasClaimedToday = false;
        [SerializeField]
        private RewardType typeOfReward;
        [SerializeField]
        private int rewardQuantity;
        private QuestLog log;
        /// <summary>
        /// Reports the inspector flag, not the shared QuestState that Start consults.
        /// </summary>
        protected override bool FindClaimedToday
        {
            get { return hasClaimedToday; }
        }

        protected override Quest CurrentQuest
        {
            // Builds a new Quest on every read from the inspector type and threshold, so it
            // carries none of the tokens counted in log.
            get { return new Quest(typeOfQuest, thresholdValue); }
        }

        public override int CurrentCount
        {
            get { return currentCount; }
        }

        public override int RequiredAmount
        {
            get { return thresholdValue; }
        }

        public override string CurrentCountDisplay
        {
            // For example, a count of 40 gives "40 " followed by whatever SubjectHelper returns
            // for the quest type.
            get { return currentCount + " " + SubjectHelper(typeOfQuest); }
        }

        public override string ExpiryDisplay
        {
            get { return Expiry.ToString(); }
        }

        public override System.DateTime Expiry
        {
            get
            {
                // Recomputed from the current clock on each read, so the value moves forward with
                // time instead of staying fixed.
                return System.DateTime.Now.AddDays(daysToComplete);
            }
        }

        public override bool IsQuestComplete
        {
            get
            {
                // Uses the inspector count, not the tokens in log. With a threshold of 100, any
                // count of 100 or more is complete.
                return currentCount >= thresholdValue;
            }
        }

        public override bool IsExpired
        {
            get
            {
                return System.DateTime.Now > Expiry;
            }
        }

        public override bool HasClaimedToday
        {
            get
            {
                return hasClaimedToday;
            }
        }

        public override void ClaimReward()
        {
            Debug.Log("STUB: Claim reward stuffs!");
        }

        private void Start()
        {
            MessageBus.MessageBus.Instance.AddReceiver(
                        MessageBus.Message.MessageType.SystemEvent,
                        ProcessSystemEvents);
            // Created after the receiver is registered, and before any quest is queued below.
            // ProcessSystemEvents and the quest methods rely on it being set.
            log = new QuestLog(1);
            if (!GarnoLin.Infinity.Utilities.QuestState.Instance.HasClaimedToday)
            {
                // A default expiry means no quest was saved, so one is built from the inspector
                // type and threshold.
                if (GarnoLin.Infinity.Utilities.QuestState.Instance.Expiry == default(System.DateTime))
                {
                    GenerateQuest();
                }
                else
                {
                    // The saved quest is queued first, so ProcessNewQuest has an entry to dequeue
                    // before adding the replacement.
                    GrabQuestData();
                    if (GarnoLin.Infinity.Utilities.QuestState.Instance.IsExpired)
                    {
                        // Quest state has expired. Let's make a new one.
                        ProcessNewQuest();
                    }
                }
            }
        }

        private void OnDestroy()
        {
            // Removes the same handler Start added, so the bus stops calling into this destroyed
            // object.
            MessageBus.MessageBus.Instance.RemoveReceiver(
                        MessageBus.Message.MessageType.SystemEvent,
                        ProcessSystemEvents);
        }

        private void ProcessSystemEvents(MessageBus.Message msg)
        {
            // System events of any other message type are ignored.
            if (msg is MessageBus.QuestTokenMessage)
            {
                var questType = (msg as MessageBus.QuestTokenMessage).TypeOfQuest;
                var tokens = (msg as MessageBus.QuestTokenMessage).Tokens;
                // Tokens reach only log. currentCount and IsQuestComplete do not change.
                log.ProcessTokens(questType, tokens);
            }
            else if (msg is MessageBus.QuestExpiredMessage)
            {
                ProcessNewQuest();
                // Published after the log is replaced, so listeners see the new quest.
                MessageBus.MessageBus.Instance.PublishMessage(new MessageBus.UpdateQuestInfoMessage());
            }
        }

        public override RewardType TypeOfReward
        {
            get { return typeOfReward; }
        }

        public override int RewardQuantity
        {
            get { return rewardQuantity; }
        }

        public override void ProcessNewQuest()
        {
            // Dequeue comes before enqueue, so the log holds one quest. The replacement always
            // uses the inspector type and threshold, not the saved values.
            log.DequeueQuest();
            log.EnqueueQuest(typeOfQuest, thresholdValue);
        }

        private void GenerateQuest()
        {
            log.EnqueueQuest(typeOfQuest, thresholdValue);
        }

        private void GrabQuestData()
        {
            var questType = GarnoLin.Infinity.Utilities.QuestState.Instance.TypeOfQuest;
            var threshold = GarnoLin.Infinity.Utilities.QuestState.Instance.QuestThreshold;
            log.EnqueueQuest(questType, threshold);
            // Index 0 is the quest just enqueued, because Start creates log empty. Its progress is
            // seeded with the inspector count.
            log.Quests[0].Increment(currentCount);
        }
    }
}
