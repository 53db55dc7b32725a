/*
 * Keeps the heroes' progress through a save mechanic: which hero is selected and, for the selected
 * hero, its lock state, weapon power, weapon speed and bomb damage and size levels with their
 * maxima. Bombs and portals are shared by all heroes. Per-hero values are stored under the hero's
 * key joined to the storage key, so selecting another hero switches every per-hero property to its
 * record. A hero met for the first time gets a starting record: the first hero unlocked, the others
 * locked, every level at 1.
 */
using GarnoLin.Infinity.Utilities.SaveMechanics;

namespace GarnoLin.Infinity.Utilities
{
    /// <summary>
    /// Contains the characters' state encapsulated in a singleton class.
    /// </summary>
    public class CharacterState
    {
        private const string StartingCharacter = CharacterKeys.Alex;
        private const int StartingLevel = 1;

        private static CharacterState instance = null;

        private IGameSaver _saveMechanic;

        /// <summary>
        /// Hidden constructor; the selected hero's record is made here if it has none yet.
        /// </summary>
        private CharacterState()
        {
            this._saveMechanic = new EncryptedGameSaver();
            this.InitializeCharacter(this.SelectedCharacterKey);
        }

        public static CharacterState Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new CharacterState();
                }

                return instance;
            }
        }

        /// <summary>
        /// Key of the selected hero (a CharacterKeys name); the starting hero until one is chosen.
        /// </summary>
        public string SelectedCharacterKey
        {
            get
            {
                string key = this._saveMechanic.GetString(CharacterKeys.SelectionCharacterName);
                return string.IsNullOrEmpty(key) ? StartingCharacter : key;
            }
            set
            {
                this._saveMechanic.SetString(CharacterKeys.SelectionCharacterName, value);
                this.InitializeCharacter(value);
            }
        }

        /// <summary>
        /// Whether the selected hero still has to be bought.
        /// </summary>
        public bool CharacterLocked
        {
            get
            {
                return this._saveMechanic.GetString(this.Key(CharacterKeys.CharacterLockState)) != StorageKeys.Unlock;
            }
            set
            {
                this._saveMechanic.SetString(this.Key(CharacterKeys.CharacterLockState), value ? StorageKeys.Lock : StorageKeys.Unlock);
            }
        }

        public int WeaponPowerLevel
        {
            get { return this._saveMechanic.GetInt(this.Key(StorageKeys.WeaponPower)); }
            set { this.SetLevel(StorageKeys.WeaponPower, StorageKeys.MaxWeaponPower, value); }
        }

        /// <summary>
        /// The upgrade level the weapon starts a run with: the bought weapon power.
        /// </summary>
        public int WeaponUpgradeLevel
        {
            get { return this.WeaponPowerLevel; }
        }

        public int WeaponSpeedLevel
        {
            get { return this._saveMechanic.GetInt(this.Key(StorageKeys.WeaponSpeedLevel)); }
            set { this.SetLevel(StorageKeys.WeaponSpeedLevel, StorageKeys.MaxSpeedLevel, value); }
        }

        public int BombDamageLevel
        {
            get { return this._saveMechanic.GetInt(this.Key(StorageKeys.BombDamageLevel)); }
            set { this.SetLevel(StorageKeys.BombDamageLevel, StorageKeys.MaxBombLevel, value); }
        }

        public int BombSizeLevel
        {
            get { return this._saveMechanic.GetInt(this.Key(StorageKeys.BombSize)); }
            set { this._saveMechanic.SetInt(this.Key(StorageKeys.BombSize), value < 0 ? 0 : value); }
        }

        /// <summary>
        /// Highest weapon power the selected hero can reach; 0 while unknown, which sets no bound.
        /// </summary>
        public int MaxPowerLevel
        {
            get { return this._saveMechanic.GetInt(this.Key(StorageKeys.MaxWeaponPower)); }
            set { this._saveMechanic.SetInt(this.Key(StorageKeys.MaxWeaponPower), value); }
        }

        public int MaxSpeedLevel
        {
            get { return this._saveMechanic.GetInt(this.Key(StorageKeys.MaxSpeedLevel)); }
            set { this._saveMechanic.SetInt(this.Key(StorageKeys.MaxSpeedLevel), value); }
        }

        public int MaxBombLevel
        {
            get { return this._saveMechanic.GetInt(this.Key(StorageKeys.MaxBombLevel)); }
            set { this._saveMechanic.SetInt(this.Key(StorageKeys.MaxBombLevel), value); }
        }

        /// <summary>
        /// Bombs in stock, shared by all heroes; negative values are stored as 0.
        /// </summary>
        public int BombCount
        {
            get { return this._saveMechanic.GetInt(StorageKeys.BombCount); }
            set { this._saveMechanic.SetInt(StorageKeys.BombCount, value < 0 ? 0 : value); }
        }

        /// <summary>
        /// Portals in stock, the same record as PlayerState.Portals.
        /// </summary>
        public int PortalCount
        {
            get { return this._saveMechanic.GetInt(StorageKeys.PortalCount); }
            set { this._saveMechanic.SetInt(StorageKeys.PortalCount, value < 0 ? 0 : value); }
        }

        /// <summary>
        /// Gives a hero with no record its starting one; a hero that has one keeps it.
        /// </summary>
        public void InitializeCharacter(string character)
        {
            if (this._saveMechanic.HasKey(character + CharacterKeys.CharacterLockState))
            {
                return;
            }

            bool locked = character != StartingCharacter;
            this._saveMechanic.SetString(character + CharacterKeys.CharacterLockState, locked ? StorageKeys.Lock : StorageKeys.Unlock);
            this._saveMechanic.SetInt(character + StorageKeys.WeaponPower, StartingLevel);
            this._saveMechanic.SetInt(character + StorageKeys.WeaponSpeedLevel, StartingLevel);
            this._saveMechanic.SetInt(character + StorageKeys.BombDamageLevel, StartingLevel);
            this._saveMechanic.SetInt(character + StorageKeys.BombSize, StartingLevel);
            this._saveMechanic.Save();
        }

        /// <summary>
        /// The selected hero's key for one of its values.
        /// </summary>
        private string Key(string storageKey)
        {
            return this.SelectedCharacterKey + storageKey;
        }

        /// <summary>
        /// Levels are never negative and, once the hero's maximum is known, never above it.
        /// </summary>
        private void SetLevel(string levelKey, string maxKey, int value)
        {
            int max = this._saveMechanic.GetInt(this.Key(maxKey));
            value = value < 0 ? 0 : value;
            if (max > 0 && value > max)
            {
                value = max;
            }

            this._saveMechanic.SetInt(this.Key(levelKey), value);
        }
    }
}
