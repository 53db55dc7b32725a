/*
 * Spawns powerups where point-worth NPCs die and clears them on reset or continue. Start pools the
 * three controller prefabs and subscribes to NPC and system events, and OnDestroy unsubscribes. A
 * qualifying death rolls one random value against cumulative probabilities; Spawn then takes a
 * pooled controller, places it and calls Initiate, which builds the actual powerup. A
 * GameResetMessage carrying the PowerUp flag, or a ContinueAfterDeathMessage, returns every active
 * controller.
 */
using UnityEngine;
using System;
using Assets.Utilities;
using Assets.Utilities.MessageBus;
using Assets.Scripts.Game;
using Assets.InGame.Game;
using GarnoLin.Infinity.InGame.Utilities;


namespace GarnoLin.Infinity.InGame
{ 
    public class PowerupManager : MonoBehaviour
    {
        public PowerupController WeaponPowerup;
        public PowerupController MagnetPowerup;
        public PowerupController ShieldPowerup;
       
        /// <summary>
        /// The three probabilities are cumulative bands over one roll, checked weapon, magnet,
        /// shield; the defaults sum to 0.53, so 47% of qualifying deaths spawn nothing.
        /// </summary>
        public float WeaponUpgradeSpawnProbablility = .1f;
        public float MagnetSpawnProbablility = .33f;
        public float ShieldSpawnProbablility = .1f;
        public float PowerupDepth = -.1f;
        private GamePhaseListener phaseTracker;
        void Awake()
        {
            phaseTracker = FindObjectOfType<GamePhaseListener>();
        }

        public void Start()
        {
            // Pools the controller prefabs, not the powerups; each controller's Initiate registers
            // its own Template.
            GameObjectManager.Instance.Register(WeaponPowerup.gameObject, 2, 2);
            GameObjectManager.Instance.Register(MagnetPowerup.gameObject, 2, 2);
            GameObjectManager.Instance.Register(ShieldPowerup.gameObject, 2, 2);
            MessageBus.Instance.AddReceiver(Message.MessageType.NpcEvent, ProcessNpcMessage);
            MessageBus.Instance.AddReceiver(Message.MessageType.SystemEvent, ProcessSystemMessage);
        }

        private void OnDestroy()
        {
            // Matches the two AddReceiver calls in Start so a destroyed manager gets no further
            // messages.
            MessageBus.Instance.RemoveReceiver(Message.MessageType.NpcEvent, ProcessNpcMessage);
            MessageBus.Instance.RemoveReceiver(Message.MessageType.SystemEvent, ProcessSystemMessage);
        }

        

        private void ProcessNpcMessage(Message message)
        {
            if (message is NpcDeathMessage)
            {
                NpcDeathMessage npcMsg = message as NpcDeathMessage;
                if (npcMsg.WorthPoints)
                {
                    SpawnOnNpcDeath(npcMsg.Npc.transform.position);
                }
            }
        }

        private void ProcessSystemMessage(Message message)
        {
            if (message is GameResetMessage)
            {
                GameResetMessage resetMsg = message as GameResetMessage;
                // Bit test: passes whenever the PowerUp flag is among SystemsToReset, alone or
                // with others.
                if (resetMsg != null && (resetMsg.SystemsToReset & GameResetMessage.Systems.PowerUp) 
                    == GameResetMessage.Systems.PowerUp)
                {
                    Reset();
                }
            }
            else if (message is ContinueAfterDeathMessage)
            {
                Return();
            }
        }

        private void SpawnOnNpcDeath(Vector3 pos)
        {
            // Example with defaults: 0.05 gives a weapon, 0.30 a magnet (up to 0.43), 0.50 a
            // shield (up to 0.53), 0.60 nothing.
            float val = UnityEngine.Random.value;

            if (val <= WeaponUpgradeSpawnProbablility)
            {
                Spawn(WeaponPowerup.Id, pos);
            }
            else if (val <= MagnetSpawnProbablility + WeaponUpgradeSpawnProbablility)
            {
                Spawn(MagnetPowerup.Id, pos);
            }
            else if (val <= ShieldSpawnProbablility + WeaponUpgradeSpawnProbablility + MagnetSpawnProbablility)
            {
                Spawn(ShieldPowerup.Id, pos);
            }
        }

        public void Return(GameObject powerup)
        {
            Logger.Log("PowerupController", "Return(obj)", "Start", Logger.Level.Verbose);
            if (powerup != null)
            {
                GameObjectManager.Instance.Return(powerup);
            }
            Logger.Log("PowerupController", "Return(obj)", "end", Logger.Level.Verbose);
        }

        private void Return()
        {
            Logger.Log("PowerupManager", "Return", "Starting", Logger.Level.Verbose);
            // FindObjectsOfType returns only active objects, so controllers already back in the
            // pool are skipped.
            PowerupController[] powerups = FindObjectsOfType<PowerupController>();

            foreach (PowerupController powerup in powerups)
            {
                // The controller first sends its held powerup back, then the controller itself is
                // pooled.
                powerup.Return();
                GameObjectManager.Instance.Return(powerup.gameObject);
            }
            Logger.Log("PowerupManager", "Return", "Ending", Logger.Level.Verbose);
        }

        private void Spawn(string id, Vector3 pos)
        {
            // During Lightspeed the roll is spent and nothing spawns.
            if (phaseTracker.CurrentPhase == GamePhase.Lightspeed)
            {
                return;
            }
            var powerup = GameObjectManager.Instance.Get(id, transform);
            powerup.name = id + " - " + Time.unscaledTime;
            // Keeps the NPC's x and y but forces z to PowerupDepth.
            pos.z = PowerupDepth;
            powerup.transform.position = pos;
            PowerupController powerupControl = powerup.GetComponent<PowerupController>();
            // Id and Owner are set before Initiate, which builds the powerup under this controller
            // and starts listening for its pickup.
            powerupControl.Id = id;
            powerupControl.Owner = this;
            powerupControl.Initiate();
        }

        public void Reset()
        {
            Logger.Log("PowerupManager", "Reset", "Starting", Logger.Level.Verbose);
            Return();
            Logger.Log("PowerupManager", "Reset", "Ending", Logger.Level.Verbose);
        }

        
    }
}
