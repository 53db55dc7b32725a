/*
 * Central string constants for stored values such as scores, upgrade levels, settings, quests,
 * rewards, play counts and purchases. Renaming an identifier changes nothing stored, but editing a
 * string value makes a different key, so data kept under the old text is no longer reached through
 * that constant.
 */
namespace GarnoLin.Infinity.Utilities.SaveMechanics
{
    public sealed class StorageKeys
    {
        // ReSharper disable InconsistentNaming
        public const string CoinsInBank = "Coins In Bank";
        /// <summary>
        /// Stored text often differs from the identifier; for example, FarthestDistance is "Highest
        /// Distance". Search by value when tracing data.
        /// </summary>
        public const string HighScore = "Highest Score";
        public const string FarthestDistance = "Highest Distance";

        /// <summary>
        /// Keys for running totals, kept apart from the per-run bests above.
        /// </summary>
        public const string TotalKilledEnemies = "Total Enemies Killed";
        public const string TotalDistanceTravelled = "Total Distance";

        /// <summary>
        /// The identifier and the stored text differ in form: MaxBombLevel uses "Max", while its
        /// neighbours spell out "Maximum".
        /// </summary>
        public const string MaxUpgradeLevel = "Maximum Upgrade Level";
        public const string WeaponUpgradeLevel = "Weapon Upgrade Level";
        public const string MaxSpeedLevel = "Maximum Speed Level";
        public const string WeaponSpeedLevel = "Weapon Speed Level";
        public const string MaxBombLevel = "Max Bomb Damage Level";
        /// <summary>
        /// The stored text here is "Player BDL", unlike the descriptive values of its siblings.
        /// </summary>
        public const string BombDamageLevel = "Player BDL";

        /// <summary>
        /// Keys for setting toggles.
        /// </summary>
        public const string MusicEnabled = "Music Enabled";
        public const string SfxEnabled = "SFX Enabled";
        public const string CloudSaveEnabled = "Cloud Saves Enabled";

        /// <summary>
        /// Act and scene numbers are stored under two separate keys.
        /// </summary>
        public const string ActNumber = "Act Number";
        public const string SceneNumber = "Scene Number";

        /// <summary>
        /// Stored under the text "System GUID".
        /// </summary>
        public const string SystemGuid = "System GUID";

        /// <summary>
        /// ControlsType is stored as "PlayerInputType", a name that does not match the identifier.
        /// </summary>
        public const string AdCount = "AdCount";
        public const string AdCountThreshold = "AdCountThreshold";
        public const string ControlsType = "PlayerInputType";

        //story mode bug killer variables
        public const string MostBugsKilled = "Most Bugs Killed";
        public const string MostCoinsCollected = "Most Coins Collected";
        public const string TotalCoinsCollected = "Total Coins Collected";

        /// <summary>
        /// The pattern of Max keys with level keys continues here for weapon power.
        /// </summary>
        public const string MaxWeaponPower = "Maximum Weapon Power";
        public const string WeaponPower = "Weapon Power Level";
        /// <summary>
        /// These values are not the same as CharacterKeys.CharacterLockState ("Character's Lock
        /// State"), so the two classes name different keys.
        /// </summary>
        public const string Lock = "Character Locked";
        public const string Unlock = "Character Unlock";

        public const string BombSize = "BombSize";
        public const string BombCount = "BombCount";

        /// <summary>
        /// CurrentCount is stored as "QuestCurrentCount", which carries a prefix that the
        /// identifier lacks.
        /// </summary>
        public const string QuestType = "QuestType";
        public const string QuestThreshold = "QuestThreshold";
        public const string CurrentCount = "QuestCurrentCount";
        public const string QuestExpiry = "QuestExpiry";
        public const string QuestCompleteTokens = "QuestCompleteTokens";
        public const string LastClaim = "LastQuestClaim";
        /// <summary>
        /// LifeCount is stored as "ExtraLifeCount".
        /// </summary>
        public const string LifeCount = "ExtraLifeCount";
        public const string PortalCount = "Portal Count";

        /// <summary>
        /// Reward type and quantity are stored under separate keys.
        /// </summary>
        public const string RewardType = "TypeOfReward";
        public const string RewardQuantity = "RewardQuantity";

        /// <summary>
        /// The mini-game unlock time has its own key, separate from the play count.
        /// </summary>
        public const string BugBonusCount = "Bug Bonus Play Count";
        public const string NextMiniGameUnlock = "Next Mini Game Unlock Time";

        /// <summary>
        /// Rating state and a play counter for rating are stored under separate keys.
        /// </summary>
        public const string HasUserRated = "Has User Rated Us";
        public const string RatingPlaysCount = "Rating Plays Count";

        /// <summary>
        /// First-play and login-choice flags.
        /// </summary>
        public const string IsFirstPlay = "Is Users First Play";
        public const string ChoseGPGLogin = "User Chose GPG Login Last Time";

        public const string PlayTime = "Time Played";

        public const string SaveCount = "Saved Games Count";

        //Inventory High Scores
        public const string AlexHighScore = "AlexHighScore";
        public const string AlyssaHighScore = "AlyssaHighScore";
        public const string AdamHighScore = "AdamHighScore";
        /// <summary>
        /// The identifier has a lowercase "s", but the stored text is "DorvodorHighScore".
        /// Appending "HighScore" to a CharacterKeys name matches only Alex, Alyssa, Adam and
        /// Dorvodor; Antoni, QueenAmy and PrincessDove map to "AnToni", "Amy" and "Dove".
        /// </summary>
        public const string DorvodorHighscore = "DorvodorHighScore";
        public const string AnToniHighScore = "AnToniHighScore";
        public const string AmyHighScore = "AmyHighScore";
        public const string DoveHighScore = "DoveHighScore";

        /// <summary>
        /// Purchase flags stored under descriptive names.
        /// </summary>
        public const string NoAds = "No Advertisements";
        public const string DoubleCoins = "Double Coins";

        // ReSharper restore InconsistentNaming
    }
}
