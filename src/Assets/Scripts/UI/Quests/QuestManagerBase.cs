/*
 * Turns quest data from subclasses into player-facing text. Subclasses supply the quest, its
 * counts, expiry, reward and claim state. QuestDescription returns a localized "completed" line
 * once today's reward is found claimed, and otherwise builds the description from the current
 * quest. DescriptionHelper tries a translation keyed by the quest type's enum name and falls back
 * to English text assembled from VerbHelper and SubjectHelper.
 */
using Assets.Scripts;
using Assets.Scripts.QuestSystem;
using Assets.Scripts.Rewards;
using System;
using UnityEngine;

namespace Assets.Scripts.UI.Quests
{
    public abstract class QuestManagerBase : MonoBehaviour, IQuestManager
    {
        private const string QuestCompletedKey = "QuestCompleted";

        protected abstract bool FindClaimedToday { get; }
        protected abstract Quest CurrentQuest { get; }
        public abstract int CurrentCount { get; }
        public abstract int RequiredAmount { get; }
        public abstract string CurrentCountDisplay { get; }
        public abstract string ExpiryDisplay { get; }
        public abstract DateTime Expiry { get; }
        public abstract RewardType TypeOfReward { get; }
        public abstract int RewardQuantity { get; }
        public abstract bool IsQuestComplete { get; }
        public abstract bool IsExpired { get; }
        public abstract bool HasClaimedToday { get; }

        public abstract void ClaimReward();
        public abstract void ProcessNewQuest();

        /// <summary>
        /// When FindClaimedToday is true, the quest itself is not read. A missing translation or
        /// one without text gives the fixed English line.
        /// </summary>
        public string QuestDescription
        {
            get
            {
                if (FindClaimedToday)
                {
                    Lean.LeanTranslation trans = Lean.LeanLocalization.GetTranslation(QuestCompletedKey);
                    if (trans != null && trans.Text != null)
                        return trans.Text;
                    return "Quest Completed!";
                }
                return DescriptionHelper(CurrentQuest);
            }
        }

        /// <summary>
        /// Gives the noun that follows the count. A type not listed returns an empty string.
        /// Distance uses the unit "m", so 500 reads "Run 500 m".
        /// </summary>
        protected static string SubjectHelper(QuestType type)
        {
            string subject = string.Empty;
            switch (type)
            {
                case QuestType.EnemyQuest:
                    subject = "Bugs";
                    break;
                case QuestType.AntQuest:
                    subject = "Ants";
                    break;
                case QuestType.AphidQuest:
                    subject = "Aphids";
                    break;
                case QuestType.BlackFlyQuest:
                    subject = "Black Flies";
                    break;   
                case QuestType.MosquitoQuest:
                    subject = "Mosqitos";
                    break;
                case QuestType.BossQuest:
                    subject = "Bosses";
                    break;
                case QuestType.DistanceQuest:
                    subject = "m";
                    break;
                case QuestType.BombQuest:
                    subject = "Bombs";
                    break;
                case QuestType.PointsQuest:
                    subject = "Points";
                    break;
            }

            return subject;
        }

        /// <summary>
        /// Gives the leading verb. All four insect types share "Kill" with the general enemy quest.
        /// A type not listed gives an empty verb.
        /// </summary>
        protected static string VerbHelper(QuestType type)
        {
            string verb = string.Empty;
            switch (type)
            {
                case QuestType.BlackFlyQuest:
                case QuestType.MosquitoQuest:
                case QuestType.AphidQuest:
                case QuestType.AntQuest:
                case QuestType.EnemyQuest:
                    verb = "Kill";
                    break;
                case QuestType.BossQuest:
                    verb = "Defeat";
                    break;
                case QuestType.DistanceQuest:
                    verb = "Run";
                    break;
                case QuestType.BombQuest:
                    verb = "Use";
                    break;
                case QuestType.PointsQuest:
                    verb = "Earn";
                    break;
            }

            return verb;
        }

        /// <summary>
        /// Worked example: an AntQuest with ThresholdValue 20 looks up the key "AntQuest". With no
        /// translation, it returns "Kill 20 Ants". With a translation whose text is "Squash {0}
        /// ants", it returns "Squash 20 ants".
        /// </summary>
        protected static string DescriptionHelper(Quest quest)
        {
            int count = quest.ThresholdValue;
            Lean.LeanTranslation trans = Lean.LeanLocalization.GetTranslation(quest.TypeOfQuest.ToString());

            if (trans == null || trans.Text == null)
            {
                string verb = VerbHelper(quest.TypeOfQuest);
                string subject = SubjectHelper(quest.TypeOfQuest);

                return verb + " " + count.ToString() + " " + subject;
            }
            
            return string.Format(trans.Text, count);
        }
    }
}
