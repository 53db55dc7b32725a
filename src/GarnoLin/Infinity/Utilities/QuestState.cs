/*
 * Holds the current quest's type, target, progress, reward and timing as properties backed by a
 * save mechanic. The quest counts reject negative values by skipping the write, while the reward
 * quantity clamps them to 0. Expiry and LastClaim are kept in memory once set, so later reads skip
 * parsing. IsExpired and HasClaimedToday compare those times with the device clock.
 */
using System;
using System.Globalization;
using Assets.Scripts.QuestSystem;
using Assets.Scripts.Rewards;
using GarnoLin.Infinity.Utilities.SaveMechanics;

namespace GarnoLin.Infinity.Utilities
{
    /// <summary>
    /// Holds all the quest data, the quest parameters and interactions with the save data.
    /// </summary>
    public class QuestState
    {
        private static QuestState instance = null;

        private IGameSaver _saveMechanic;
        /// <summary>
        /// The default DateTime marks "not set yet", which sends reads to the stored string.
        /// </summary>
        private DateTime _expiry = new DateTime();
        private DateTime _lastClaim = new DateTime();

        /// <summary>
        /// CTOR
        /// </summary>
        private QuestState()
        {
            this._saveMechanic = new EncryptedGameSaver();
        }

        public static QuestState Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new QuestState();
                }

                return instance;
            }
        }

        public QuestType TypeOfQuest
        {
            get
            {
                // The stored int is cast straight to QuestType with no range check, so any stored
                // number yields a QuestType value.
                return (QuestType)this._saveMechanic.GetInt(StorageKeys.QuestType);
            }
            set
            {
                this._saveMechanic.SetInt(StorageKeys.QuestType, (int)value);
            }
        }

        public int QuestThreshold
        {
            get
            {
                return this._saveMechanic.GetInt(StorageKeys.QuestThreshold);
            }
            set
            {
                // A negative value is ignored and the previous threshold stays; CurrentCount and
                // QuestCompleteTokens follow the same rule.
                if (value >= 0)
                {
                    this._saveMechanic.SetInt(StorageKeys.QuestThreshold, value);
                }
            }
        }

        public int CurrentCount
        {
            get
            {
                return this._saveMechanic.GetInt(StorageKeys.CurrentCount);
            }
            set
            {
                if (value >= 0)
                {
                    this._saveMechanic.SetInt(StorageKeys.CurrentCount, value);
                }
            }
        }

        public int QuestCompleteTokens
        {
            get
            {
                return this._saveMechanic.GetInt(StorageKeys.QuestCompleteTokens);
            }
            set
            {
                if (value >= 0)
                {
                    this._saveMechanic.SetInt(StorageKeys.QuestCompleteTokens, value);
                }
            }
        }

        public DateTime Expiry
        {
            get
            {
                if (this._expiry != new DateTime())
                {
                    return this._expiry;
                }

                // The parsed value is not cached here, so until the setter runs every read parses
                // the stored string again.
                string dateTime = this._saveMechanic.GetString(StorageKeys.QuestExpiry);
                DateTime dt = new DateTime();
                if (!String.IsNullOrEmpty(dateTime))
                {
                    dt = DateTime.Parse(dateTime, CultureInfo.InvariantCulture);
                }

                return dt;
            }
            set
            {
                // Caching first means this run sees the new expiry without reading it back from
                // the saver.
                this._expiry = value;
                this._saveMechanic.SetString(StorageKeys.QuestExpiry, value.ToString(CultureInfo.InvariantCulture));
            }
        }

        public DateTime LastClaim
        {
            get
            {
                if (this._lastClaim != new DateTime())
                {
                    return this._lastClaim;
                }

                string dateTime = this._saveMechanic.GetString(StorageKeys.LastClaim);
                DateTime dt = new DateTime();
                if (!String.IsNullOrEmpty(dateTime))
                {
                    dt = DateTime.Parse(dateTime, CultureInfo.InvariantCulture);
                }

                return dt;
            }
            set
            {
                this._lastClaim = value;
                this._saveMechanic.SetString(StorageKeys.LastClaim, value.ToString(CultureInfo.InvariantCulture));
            }
        }

        public bool IsExpired
        {
            get
            {
                // With no expiry ever stored, Expiry is the default DateTime, so the quest counts
                // as expired at once.
                return DateTime.Now > Expiry;
            }
        }

        public RewardType TypeOfReward
        {
            get
            {
                return (RewardType)this._saveMechanic.GetInt(StorageKeys.RewardType);
            }
            set
            {
                this._saveMechanic.SetInt(StorageKeys.RewardType, (int)value);
            }
        }

        public int RewardQuantity
        {
            get
            {
                return this._saveMechanic.GetInt(StorageKeys.RewardQuantity);
            }
            set
            {
                // Unlike the quest counts, a negative quantity is stored as 0 instead of being
                // skipped.
                value = value < 0 ? 0 : value;
                this._saveMechanic.SetInt(StorageKeys.RewardQuantity, value);
            }
        }

        public bool HasClaimedToday
        {
            get
            {
                DateTime claimDate = this.LastClaim;
                // A default LastClaim means no claim has been recorded, so the player has not
                // claimed today.
                if (this.LastClaim == new DateTime())
                {
                    return false;
                }
                // Only the calendar day is compared: a claim at 23:50 reads as not claimed today
                // once midnight passes, even minutes later.
                if (DateTime.Now.Date == claimDate.Date)
                {
                    return true;
                }
                return false;
            }
        }
    }
}
