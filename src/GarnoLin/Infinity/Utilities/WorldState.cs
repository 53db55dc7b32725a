/*
 * Keeps where the player is in the game's story through a save mechanic: the scene (episode)
 * number, counted up as each new game enters the world, and the act number, both shown on the
 * zone banner.
 */
using GarnoLin.Infinity.Utilities.SaveMechanics;

namespace GarnoLin.Infinity.Utilities
{
    /// <summary>
    /// Describes the state of the game world in a singleton class.
    /// </summary>
    public class WorldState
    {
        private static WorldState instance = null;

        private IGameSaver _saveMechanic;

        /// <summary>
        /// Hidden constructor
        /// </summary>
        private WorldState()
        {
            this._saveMechanic = new DefaultGameSaver();
        }

        public static WorldState Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new WorldState();
                }

                return instance;
            }
        }

        /// <summary>
        /// The episode being played; negative values are stored as 0.
        /// </summary>
        public int SceneNumber
        {
            get
            {
                return this._saveMechanic.GetInt(StorageKeys.SceneNumber);
            }
            set
            {
                value = value < 0 ? 0 : value;
                this._saveMechanic.SetInt(StorageKeys.SceneNumber, value);
            }
        }

        /// <summary>
        /// The act of the episode.
        /// </summary>
        public int ActNumber
        {
            get
            {
                return this._saveMechanic.GetInt(StorageKeys.ActNumber);
            }
            set
            {
                this._saveMechanic.SetInt(StorageKeys.ActNumber, value);
            }
        }
    }
}
