/*
 * Stores the player's records and purchases as properties that read and write straight through a
 * save mechanic, with coins kept apart in the Simple IAP System fund store. Record-style values
 * only ever move upward: best score, distance, bugs, coins in one run and the per-character
 * scores. Counters such as lives, portals and totals accept any non-negative value.
 * CurrentCharacterHighScore picks one per-character score using the character key selected in
 * CharacterState. Each change goes to the save mechanic as it is set, and Save asks it to persist
 * them.
 */
using System;
using System.Globalization;
using GarnoLin.Infinity.Utilities.SaveMechanics;

namespace GarnoLin.Infinity.Utilities
{
    /// <summary>
    /// Contains infinities player state encapsulated in a singleton class.
    /// </summary>
    public class PlayerState
    {
        private static PlayerState instance = null;

        /// <summary>
        /// Every property except CoinsInBank reads and writes through this one saver, created in
        /// the private constructor.
        /// </summary>
        private IGameSaver _saveMechanic;

        /// <summary>
        /// Hidden constructor
        /// </summary>
        private PlayerState()
        {
            // Only Instance calls this, so all callers share the same saver.
            this._saveMechanic = new EncryptedGameSaver();
        }

        /// <summary>
        /// Singleton player state instance.
        /// </summary>
        public static PlayerState Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new PlayerState();
                }

                return instance;
            }
        }

        /// <summary>
        /// Amount of coins accumulated so far.
        /// </summary>
        public double CoinsInBank
        {
            get
            {
                // Coins live in the IAP fund store under "Coins" rather than in _saveMechanic, so
                // purchases and gameplay share one balance.
                return SIS.DBManager.GetFunds("Coins");
            }
            set
            {
                // Negative balances are stored as 0; for example, taking 30 from a balance of 20
                // stores 0, not -10.
                value = value < 0 ? 0 : value;
                SIS.DBManager.SetFunds("Coins", value);
            }
        }

        /// <summary>
        /// Highest score the player has ever reached
        /// </summary>
        public int HighestScore
        {
            get
            {
                return this._saveMechanic.GetInt(StorageKeys.HighScore);
            }
            set
            {
                // The clamp runs before the comparison, so a negative score is treated as 0 and
                // can never replace a stored record.
                value = value < 0 ? 0 : value;
                // Only a higher value is written: with 120 stored, setting 90 leaves 120, and
                // setting 150 stores 150.
                if (value > this.HighestScore)
                {
                    this._saveMechanic.SetInt(StorageKeys.HighScore, value);
                }
            }
        }

        /// <summary>
        /// The highest distance that the player has ever reached so far.
        /// Cheating is prevented using encryption.
        /// </summary>
        public int FarthestDistance
        {
            get
            {
                return this._saveMechanic.GetInt(StorageKeys.FarthestDistance);
            }
            set
            {
                value = value < 0 ? 0 : value;
                if (value > this.FarthestDistance)
                {
                    this._saveMechanic.SetInt(StorageKeys.FarthestDistance, value);
                }
            }
        }

        /// <summary>
        /// The highest number of bugs killed in one game
        /// </summary>
        public int MostBugsKilled
        {
            get
            {
                return this._saveMechanic.GetInt(StorageKeys.MostBugsKilled);
            }
            set
            {
                // Same high-water rule as HighestScore: negatives become 0 and only a larger count
                // is written.
                value = value > 0 ? value : 0;
                if (value > this.MostBugsKilled)
                {
                    this._saveMechanic.SetInt(StorageKeys.MostBugsKilled, value);
                }
            }
        }

        /// <summary>
        /// Best coins gathered in a single run; like the other records it never decreases, and
        /// negative inputs count as 0.
        /// </summary>
        public int MostCoinsCollected
        {
            get
            {
                return this._saveMechanic.GetInt(StorageKeys.MostCoinsCollected);
            }
            set
            {
                value = value > 0 ? value : 0;
                if (value > this.MostCoinsCollected)
                {
                    this._saveMechanic.SetInt(StorageKeys.MostCoinsCollected, value);
                }
            }
        }

        public int TotalCoinsCollected
        {
            get
            {
                return this._saveMechanic.GetInt(StorageKeys.TotalCoinsCollected);
            }
            set
            {
                // A negative value is ignored and the old total stays, unlike the clamping
                // setters; setting 0 resets it.
                if (value >= 0)
                {
                    this._saveMechanic.SetInt(StorageKeys.TotalCoinsCollected, value);
                }
            }
        }

        public int TotalEnemiesKilled
        {
            get
            {
                return this._saveMechanic.GetInt(StorageKeys.TotalKilledEnemies);
            }
            set
            {
                value = value < 0 ? 0 : value;
                // Stored as given after clamping, so callers add to the previous total themselves.
                this._saveMechanic.SetInt(StorageKeys.TotalKilledEnemies, value);
            }
        }

        public long TotalDistance
        {
            get
            {
                // Kept as a string because the value is a long, which the saver's int methods
                // cannot hold.
                string dist = this._saveMechanic.GetString(StorageKeys.TotalDistanceTravelled);
                try
                {
                    return Int64.Parse(dist);
                }
                catch
                {
                    // Anything that does not parse, including a missing or empty string, reads as
                    // 0.
                    return 0;
                }
            }
            set
            {
                value = value < 0 ? 0 : value;
                this._saveMechanic.SetString(StorageKeys.TotalDistanceTravelled, value.ToString());
            }
        }

        public int ExtraLives
        {
            get
            {
                return this._saveMechanic.GetInt(StorageKeys.LifeCount);
            }
            set
            {
                value = value < 0 ? 0 : value;
                // Lives, portals and bug bonus plays are plain counters: any non-negative value is
                // stored, so they can go down as they are used.
                this._saveMechanic.SetInt(StorageKeys.LifeCount, value);
            }
        }

        public int Portals
        {
            get
            {
                return this._saveMechanic.GetInt(StorageKeys.PortalCount);
            }
            set
            {
                value = value < 0 ? 0 : value;
                this._saveMechanic.SetInt(StorageKeys.PortalCount, value);
            }
        }

        public int BugBonusTimes
        {
            get
            {
                return this._saveMechanic.GetInt(StorageKeys.BugBonusCount);
            }
            set
            {
                value = value < 0 ? 0 : value;
                this._saveMechanic.SetInt(StorageKeys.BugBonusCount, value);
            }
        }

        public DateTime NextMiniGameUnlock
        {
            get
            {
                string dateTime = this._saveMechanic.GetString(StorageKeys.NextMiniGameUnlock);
                DateTime dt = new DateTime();
                // With nothing stored, the default DateTime is returned, the earliest possible
                // value and earlier than any real current time.
                if (!String.IsNullOrEmpty(dateTime))
                {
                    dt = DateTime.Parse(dateTime, CultureInfo.InvariantCulture);
                }

                return dt;
            }
            set
            {
                // Written with ToString and read back with DateTime.Parse, both in the invariant
                // culture, so the stored text reads the same after the phone's region changes.
                this._saveMechanic.SetString(StorageKeys.NextMiniGameUnlock, value.ToString(CultureInfo.InvariantCulture));
            }
        }

        /// <summary>
        /// Per-character best score; unlike HighestScore there is no clamp, but a value is written
        /// only when it beats the stored one.
        /// </summary>
        public int AlexHighScore
        {
            get
            {
                return this._saveMechanic.GetInt(StorageKeys.AlexHighScore);
            }
            set
            {
                if (value > this.AlexHighScore)
                {
                    this._saveMechanic.SetInt(StorageKeys.AlexHighScore, value);
                }
            }
        }

        public int AlyssaHighScore
        {
            get
            {
                return this._saveMechanic.GetInt(StorageKeys.AlyssaHighScore);
            }
            set
            {
                if (value > this.AlyssaHighScore)
                {
                    this._saveMechanic.SetInt(StorageKeys.AlyssaHighScore, value);
                }
            }
        }

        public int AdamHighScore
        {
            get
            {
                return this._saveMechanic.GetInt(StorageKeys.AdamHighScore);
            }
            set
            {
                if (value > this.AdamHighScore)
                {
                    this._saveMechanic.SetInt(StorageKeys.AdamHighScore, value);
                }
            }
        }

        public int DorvodorHighScore
        {
            get
            {
                return this._saveMechanic.GetInt(StorageKeys.DorvodorHighscore);
            }
            set
            {
                if (value > this.DorvodorHighScore)
                {
                    this._saveMechanic.SetInt(StorageKeys.DorvodorHighscore, value);
                }
            }
        }

        public int AnToniHighScore
        {
            get
            {
                return this._saveMechanic.GetInt(StorageKeys.AnToniHighScore);
            }
            set
            {
                if (value > this.AnToniHighScore)
                {
                    this._saveMechanic.SetInt(StorageKeys.AnToniHighScore, value);
                }
            }
        }

        public int AmyHighScore
        {
            get
            {
                return this._saveMechanic.GetInt(StorageKeys.AmyHighScore);
            }
            set
            {
                if (value > this.AmyHighScore)
                {
                    this._saveMechanic.SetInt(StorageKeys.AmyHighScore, value);
                }
            }
        }

        public int DoveHighScore
        {
            get
            {
                return this._saveMechanic.GetInt(StorageKeys.DoveHighScore);
            }
            set
            {
                if (value > this.DoveHighScore)
                {
                    this._saveMechanic.SetInt(StorageKeys.DoveHighScore, value);
                }
            }
        }

        /// <summary>
        /// Exposes the highscore that wraps the highscore
        /// for the currently selected character
        /// </summary>
        public int CurrentCharacterHighScore
        {
            get
            {
                // Any key not matched below, including null, falls to the default case, so an
                // unrecognised selection reads DoveHighScore.
                switch (CharacterState.Instance.SelectedCharacterKey)
                {
                    case CharacterKeys.Alex:
                        return this.AlexHighScore;

                    case CharacterKeys.Alyssa:
                        return this.AlyssaHighScore;

                    case CharacterKeys.Adam:
                        return this.AdamHighScore;

                    case CharacterKeys.Dorvodor:
                        return this.DorvodorHighScore;

                    case CharacterKeys.Antoni:
                        return this.AnToniHighScore;

                    case CharacterKeys.QueenAmy:
                        return this.AmyHighScore;

                    default:
                        return this.DoveHighScore;
                }
            }
            set
            {
                // Uses the same key mapping as the getter, and each assignment goes through a
                // per-character setter, so the only-if-higher rule still applies.
                switch (CharacterState.Instance.SelectedCharacterKey)
                {
                    case CharacterKeys.Alex:
                        this.AlexHighScore = value;
                        break;

                    case CharacterKeys.Alyssa:
                        this.AlyssaHighScore = value;
                        break;

                    case CharacterKeys.Adam:
                        this.AdamHighScore = value;
                        break;

                    case CharacterKeys.Dorvodor:
                        this.DorvodorHighScore = value;
                        break;

                    case CharacterKeys.Antoni:
                        this.AnToniHighScore = value;
                        break;

                    case CharacterKeys.QueenAmy:
                        this.AmyHighScore = value;
                        break;
                    default:
                        this.DoveHighScore = value;
                        break;
                }
            }
        }

        /// <summary>
        /// While enabled, not ads are to be played
        /// </summary>
        public bool NoAds
        {
            get
            {
                // Stored as an int flag; only exactly 1 reads as true, and any other stored number
                // reads as false.
                return this._saveMechanic.GetInt("No Advertisements") == 1;
            }
            set
            {
                int bNoAds = value ? 1 : 0;
                this._saveMechanic.SetInt("No Advertisements", bNoAds);
            }
        }

        /// <summary>
        /// While enabled, all coins gained in gameplay
        /// are doubled.
        /// </summary>
        public bool DoubleCoins
        {
            get
            {
                // Same flag encoding as NoAds: 1 is on, anything else is off.
                return this._saveMechanic.GetInt("Double Coins") == 1;
            }
            set
            {
                int doubleCoins = value ? 1 : 0;
                this._saveMechanic.SetInt("Double Coins", doubleCoins);
            }
        }

        /// <summary>
        /// Saves the player state to the save mechanic
        /// </summary>
        public void Save()
        {
            // Passes the request on to the saver; the coin balance is not held in _saveMechanic
            // and is not touched here.
            this._saveMechanic.Save();
        }
    }
}
