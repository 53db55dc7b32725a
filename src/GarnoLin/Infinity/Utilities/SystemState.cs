/*
 * Keeps device-local settings and counters in a save mechanic separate from the player's records:
 * sound, controls, the device id, ad pacing, rating prompts and play time. Several flags use an
 * inverted encoding in which a stored 0 means on, so a value that reads as 0 counts as enabled.
 * Each property writes through to the saver as it is set. NextAd also holds the last value set in
 * memory.
 */
using System;
using System.Globalization;
using System.Text;
using Assets.Utilities;
using GarnoLin.Infinity.Utilities.SaveMechanics;
using GarnoLin.Infinity.Utilities.Controls;

namespace GarnoLin.Infinity.Utilities
{
    /// <summary>
    /// Describes the state of the game's SYSTEM (the local state)
    /// </summary>
    public class SystemState
    {
        private static SystemState instance = null;

        /// <summary>
        /// Built as a DefaultGameSaver, a different saver type from the one PlayerState and
        /// QuestState use.
        /// </summary>
        private IGameSaver _saveMechanic;
        /// <summary>
        /// The default DateTime means no ad time has been set during this run.
        /// </summary>
        private DateTime _nextAd = new DateTime();

        /// <summary>
        /// CTOR
        /// </summary>
        private SystemState()
        {
            this._saveMechanic = new DefaultGameSaver();
        }

        public static SystemState Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new SystemState();
                }

                return instance;
            }
        }

        /// <summary>
        /// is the music muted?
        /// </summary>
        public bool IsMusicEnabled
        {
            get
            {
                // Inverted flag: a stored 0 reads as enabled and 1 as muted; IsSfxEnabled and
                // IsCloudSaveEnabled use the same encoding.
                return this._saveMechanic.GetInt(StorageKeys.MusicEnabled) == 0;
            }
            set
            {
                // Writes 0 for enabled and 1 for disabled to keep that inverted encoding.
                this._saveMechanic.SetInt(StorageKeys.MusicEnabled, value ? 0 : 1);
            }
        }

        /// <summary>
        /// is the sfx/sounds muted?
        /// </summary>
        public bool IsSfxEnabled
        {
            get
            {
                return this._saveMechanic.GetInt(StorageKeys.SfxEnabled) == 0;
            }
            set
            {
                this._saveMechanic.SetInt(StorageKeys.SfxEnabled, value ? 0 : 1);
            }
        }

        /// <summary>
        /// are cloud saves enabled?
        /// </summary>
        public bool IsCloudSaveEnabled
        {
            get
            {
                return this._saveMechanic.GetInt(StorageKeys.CloudSaveEnabled) == 0;
            }
            set
            {
                this._saveMechanic.SetInt(StorageKeys.CloudSaveEnabled, value ? 0 : 1);
            }
        }

        /// <summary>
        /// The type of input system the user has set for themselves
        /// to use during game-play.
        /// </summary>
        public InputType SelectedControlType
        {
            get
            {
                // Cast without a check; the setter limits writes to 0 and 1, but whatever int the
                // saver returns is cast as is.
                return (InputType)this._saveMechanic.GetInt(StorageKeys.ControlsType);
            }
            set
            {
                // Only 0 and 1 are written; any other InputType value is dropped and the previous
                // choice stays.
                int input = (int)value;
                // Prevents against people trying to save ids that can't be read
                if (input >= 0 && input < (int)InputType.MAX)
                {
                    this._saveMechanic.SetInt(StorageKeys.ControlsType, input);
                }
            }
        }

        /// <summary>
        /// gets the unique id of the device when it was first generated.
        /// </summary>
        public Guid Id
        {
            get
            {
                try
                {
                    // Guid's constructor throws on a null or malformed string, which sends a
                    // missing id to the catch block.
                    return new Guid(this._saveMechanic.GetString(StorageKeys.SystemGuid));
                }
                catch
                {
                    // Try to solve an id that was never once set :(
                    Guid id = Guid.NewGuid();
                    // The fresh id is written back so later reads can parse it instead of
                    // generating another.
                    this._saveMechanic.SetString(StorageKeys.SystemGuid, id.ToString());
                    return id;
                }
            }
            set
            {
                this._saveMechanic.SetString(StorageKeys.SystemGuid, value.ToString());
            }
        }

        /// <summary>
        /// Gets or sets the amount of times that ads have been played
        /// </summary>
        public int AdCount
        {
            get
            {
                return this._saveMechanic.GetInt(StorageKeys.AdCount);
            }
            set
            {
                // Negative values are stored as 0.
                value = value < 0 ? 0 : value;
                this._saveMechanic.SetInt(StorageKeys.AdCount, value);
            }
        }

        /// <summary>
        /// When reached the game will trigger the next ad
        /// and reset AdCount
        /// </summary>
        public int AdCountThreshold
        {
            get
            {
                return this._saveMechanic.GetInt(StorageKeys.AdCountThreshold);
            }
            set
            {
                value = value < 0 ? 0 : value;
                this._saveMechanic.SetInt(StorageKeys.AdCountThreshold, value);
            }
        }

        /// <summary>
        /// If true, the user has already rated the game.
        /// They wont be prompted again.
        /// </summary>
        public bool UserHasRated
        {
            get
            {
                int hasUserRated = this._saveMechanic.GetInt(StorageKeys.HasUserRated);
                // Any nonzero stored number counts as rated, not only 1.
                return !(hasUserRated == 0);
            }
            set
            {
                this._saveMechanic.SetInt(StorageKeys.HasUserRated, value ? 1 : 0);
            }
        }

        /// <summary>
        /// The amount of times that a player has played the game. 
        /// </summary>
        public int RatingPlaysCount
        {
            get
            {
                return this._saveMechanic.GetInt(StorageKeys.RatingPlaysCount);
            }
            set
            {
                value = value >= 0 ? value : 0;
                this._saveMechanic.SetInt(StorageKeys.RatingPlaysCount, value);
            }
        }

        /// <summary>
        /// Expose the variable that determines if the character is playing for the first time
        /// </summary>
        public bool IsFirstTimePlaying
        {
            get
            {
                // Inverted like the sound flags: a stored 0 means this is the first play, and
                // setting false writes 1.
                return (this._saveMechanic.GetInt(StorageKeys.IsFirstPlay) == 0);
            }
            set
            {
                this._saveMechanic.SetInt(StorageKeys.IsFirstPlay, value ? 0 : 1);
            }
        }

        /// <summary>
        /// Expose the variable that remembers the users preference
        /// for logging into GPG upon restarting the application.
        /// </summary>
        public bool ChoseToLoginToGPG
        {
            get
            {
                // Only exactly 1 reads as true, the opposite encoding from the first-play flag.
                return (this._saveMechanic.GetInt(StorageKeys.ChoseGPGLogin) == 1);
            }
            set
            {
                this._saveMechanic.SetInt(StorageKeys.ChoseGPGLogin, value ? 1 : 0);
            }
        }

        public long PlayTime
        {
            get
            {
                // Kept as a string because the value is a long; anything that fails to parse,
                // including a missing value, reads as 0.
                string playTime = this._saveMechanic.GetString(StorageKeys.PlayTime);
                try
                {
                    return Int64.Parse(playTime);
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                value = value < 0 ? 0 : value;
                this._saveMechanic.SetString(StorageKeys.PlayTime, value.ToString());
            }
        }

        public int SaveCount
        {
            get
            {
                return this._saveMechanic.GetInt(StorageKeys.SaveCount);
            }
            set
            {
                // Zero and negatives are both stored as 0.
                value = value > 0 ? value : 0;
                this._saveMechanic.SetInt(StorageKeys.SaveCount, value);
            }
        }

        public DateTime NextAd
        {
            get
            {
                if (this._nextAd != new DateTime())
                {
                    return this._nextAd;
                }

                // Until the setter runs, every read parses the stored string; an empty one yields
                // the default DateTime, earlier than any real time.
                string dateTime = this._saveMechanic.GetString("QuestExpiry");
                DateTime dt = new DateTime();
                if (!String.IsNullOrEmpty(dateTime))
                {
                    dt = DateTime.Parse(dateTime, CultureInfo.InvariantCulture);
                }

                return dt;
            }
            set
            {
                // Cached so reads later in this run return the set value without parsing.
                this._nextAd = value;
                this._saveMechanic.SetString("QuestExpiry", value.ToString(CultureInfo.InvariantCulture));
            }
        }
    }
}
