/*
 * The game's quest manager: one daily quest at a time, kept in QuestState so it outlives scenes
 * and restarts. A quest and its reward are drawn from the scene's distributions when none is
 * saved or the saved one has expired; it expires at the end of its last day. Quest tokens from
 * the message bus count towards it when their type matches, and a completed quest's reward is
 * claimed once a day into PlayerState or CharacterState. The scene's manager answers through
 * Instance.
 */
using System;
using Assets.Scripts.QuestSystem;
using Assets.Scripts.Rewards;
using Assets.Utilities.MessageBus;
using GarnoLin.Infinity.Utilities;
using UnityEngine;

namespace Assets.Scripts.UI.Quests
{
    public class QuestManager : QuestManagerBase
    {
        [SerializeField]
        private QuestDistribution[] questDistributions;
        [SerializeField]
        private RewardDistribution[] rewardDistributions;
        [SerializeField]
        private int daysToComplete = 1;

        /// <summary>
        /// Holds the current quest as its first entry; Awake always puts one in, so CurrentQuest
        /// can be read from then on.
        /// </summary>
        private QuestLog log;

        public static QuestManager Instance { get; private set; }

        /// <summary>
        /// Reads the same saved flag as HasClaimedToday.
        /// </summary>
        protected override bool FindClaimedToday
        {
            get { return QuestState.Instance.HasClaimedToday; }
        }

        protected override Quest CurrentQuest
        {
            get { return log.Quests[0]; }
        }

        /// <summary>
        /// Clamped for display: a quest count of 12 against a threshold of 10 reports 10, while the
        /// quest itself keeps 12.
        /// </summary>
        public override int CurrentCount
        {
            get { return Mathf.Min(CurrentQuest.CurrentCount, RequiredAmount); }
        }

        public override int RequiredAmount
        {
            get { return CurrentQuest.ThresholdValue; }
        }

        public override string CurrentCountDisplay
        {
            get { return CurrentCount + " " + SubjectHelper(CurrentQuest.TypeOfQuest); }
        }

        public override string ExpiryDisplay
        {
            get { return Expiry.ToString(); }
        }

        public override DateTime Expiry
        {
            get { return QuestState.Instance.Expiry; }
        }

        public override RewardType TypeOfReward
        {
            get { return QuestState.Instance.TypeOfReward; }
        }

        public override int RewardQuantity
        {
            get { return QuestState.Instance.RewardQuantity; }
        }

        public override bool IsQuestComplete
        {
            get { return CurrentQuest.IsCompleted; }
        }

        public override bool IsExpired
        {
            get { return QuestState.Instance.IsExpired; }
        }

        public override bool HasClaimedToday
        {
            get { return QuestState.Instance.HasClaimedToday; }
        }

        private void Awake()
        {
            Instance = this;
            log = new QuestLog(1);

            QuestState state = QuestState.Instance;
            // A saved, unexpired quest is rebuilt from QuestState and its saved count is replayed
            // through Increment; otherwise a new quest and reward are drawn.
            if (state.IsExpired)
            {
                ProcessNewQuest();
            }
            else
            {
                log.EnqueueQuest(state.TypeOfQuest, state.QuestThreshold);
                log.Quests[0].Increment(state.CurrentCount);
            }
        }

        private void Start()
        {
            // Quest tokens and expiry notices both arrive as system events.
            MessageBus.Instance.AddReceiver(Message.MessageType.SystemEvent, ProcessSystemEvents);
        }

        private void OnDestroy()
        {
            // Unsubscribing keeps the bus from calling into a destroyed manager.
            MessageBus.Instance.RemoveReceiver(Message.MessageType.SystemEvent, ProcessSystemEvents);

            if (Instance == this)
                Instance = null;
        }

        private void ProcessSystemEvents(Message msg)
        {
            if (msg is QuestTokenMessage)
            {
                QuestTokenMessage token = msg as QuestTokenMessage;
                log.ProcessTokens(token.TypeOfQuest, token.Tokens);
                // The quest's raw count is saved, not the clamped CurrentCount, so progress
                // survives a scene change or restart.
                QuestState.Instance.CurrentCount = CurrentQuest.CurrentCount;
            }
            else if (msg is QuestExpiredMessage)
            {
                // An expired quest is replaced, and then the UI is told to refresh its quest
                // display.
                ProcessNewQuest();
                MessageBus.Instance.PublishMessage(new UpdateQuestInfoMessage());
            }
        }

        public override void ProcessNewQuest()
        {
            Quest quest = QuestGenerator.GenerateQuest(questDistributions);
            Reward reward = RewardGenerator.Generate(rewardDistributions);

            // Every saved field is overwritten, and the count restarts at 0.
            QuestState state = QuestState.Instance;
            state.TypeOfQuest = quest.TypeOfQuest;
            state.QuestThreshold = quest.ThresholdValue;
            state.CurrentCount = 0;
            state.TypeOfReward = reward.Type;
            state.RewardQuantity = reward.Quantity;
            // Expiry is midnight daysToComplete days after today: with the default 1, a quest
            // drawn at 15:00 expires at the following midnight, the end of its day.
            state.Expiry = DateTime.Today.AddDays(daysToComplete);

            // The old quest leaves the log first, so the new one becomes Quests[0]; when called
            // from Awake the log is empty and nothing is dequeued.
            if (log.QuestCount > 0)
                log.DequeueQuest();
            log.EnqueueQuest(quest.TypeOfQuest, quest.ThresholdValue);
        }

        public override void ClaimReward()
        {
            // Nothing happens for an incomplete quest or when a reward was already claimed today.
            if (!IsQuestComplete || HasClaimedToday)
                return;

            // The claim time is recorded before the reward is granted, and a reward type outside
            // the switch still counts as claimed.
            QuestState.Instance.LastClaim = DateTime.Now;

            int quantity = RewardQuantity;
            // Coins, lives and portals go to PlayerState; bombs go to CharacterState.
            switch (TypeOfReward)
            {
                case RewardType.Coins:
                    PlayerState.Instance.CoinsInBank += quantity;
                    break;
                case RewardType.Bomb:
                    CharacterState.Instance.BombCount += quantity;
                    break;
                case RewardType.Life:
                    PlayerState.Instance.ExtraLives += quantity;
                    break;
                case RewardType.Portal:
                    PlayerState.Instance.Portals += quantity;
                    break;
            }

            // Lets the quest UI show the claimed state.
            MessageBus.Instance.PublishMessage(new UpdateQuestInfoMessage());
        }
    }
}
