/*
 * Runs the boss phase. On entry it sets the scroll speed and the player's speed to the game's
 * vertical move speed, records the entry time, announces the state change and the boss fight start
 * on the message bus, and subscribes to NPC events. On exit it unsubscribes. Each frame, Update
 * refreshes the player's speed and the difficulty intervals. Once more than bossSpawnDelay seconds
 * have passed since entry, it publishes a ShowBossComicMessage for the current player and boss.
 */
using Assets.InGame.Scripts.States;
using Assets.Utilities;
using Assets.Utilities.MessageBus;
using GarnoLin.Infinity.InGame;
using GarnoLin.Infinity.InGame.Player;
using UnityEngine;

namespace Assets.InGame.Scripts.States {
    public class BossState : IGameState {

        private GameManager game;
        private PlayerController player;

        /// <summary>
        /// Seconds to wait after TransitionIn before publishing the comic message. With entry at
        /// Time.time 10, the message goes out on the first frame after 13.5.
        /// </summary>
        private float bossSpawnDelay = 3.5f;
        private float transitionStartTime;

        private bool bossSpawned;
        private bool messageFired;

        public override void TransitionIn() {
            Logger.Log("BossState", "TransitionIn", "Start", Logger.Level.Verbose);

            StateName = Name.BossState;

            game = GameManager.Instance;
            player = PlayerController.Instance;

            game.CurrentScrollSpeed = game.verticalMoveSpeed;
            player.VerticalMoveSpeed = game.CurrentScrollSpeed;
            
            Logger.Log("BossIntroState", "TransitionIn", "Destroying all enemies", Logger.Level.Verbose);

            transitionStartTime = Time.time;
            bossSpawned = false;

            MessageBus.Instance.PublishMessage(new StateChangeMessage(StateName));
            MessageBus.Instance.PublishMessage(new BossFightStartMessage());

            // The handler is added here and removed in TransitionOut with the same method group,
            // so it receives NpcEvent messages only while this state is active.
            MessageBus.Instance.AddReceiver(Message.MessageType.NpcEvent, NpcMessageProcessor);

            Logger.Log("BossState", "TransitionIn", "End", Logger.Level.Verbose);
        }

        public override void TransitionOut() {
            Logger.Log("BossState", "TransitionOut", "Start", Logger.Level.Verbose);
            
            MessageBus.Instance.RemoveReceiver(Message.MessageType.NpcEvent, NpcMessageProcessor);

            Logger.Log("BossState", "TransitionOut", "End", Logger.Level.Verbose);
        }

        public override void Update() {
            game.UpdatePlayerMoveSpeed();
            game.UpdateDifficultyIntervals(false);

            // The comparison is strict, so a frame at exactly bossSpawnDelay seconds after entry
            // does not yet qualify.
            bool bossSpawnConditions = (Time.time - transitionStartTime > bossSpawnDelay);

            // Setting messageFired stops the message from being published again on later frames.
            if (!messageFired && bossSpawnConditions) {
                messageFired = true;
                ShowBossComicMessage message = new ShowBossComicMessage(game.CurrentPlayer, game.CurrentBoss);
                MessageBus.Instance.PublishMessage(message);

                //Trigger comic message
            }
        }

        private void NpcMessageProcessor(Message m) {
            if (m is BossSpawnSuccessMessage) {
                bossSpawned = true;
            }
        }
    }
}
