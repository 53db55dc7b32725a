/*
 * Runs ordinary play in the current zone until the player has covered the zone's boss distance.
 * TransitionIn caches the singletons, resets scroll speed, hands the zone's npc list to the enemy
 * manager, restarts shooting, preloads difficulty intervals, optionally cross-fades music, then
 * announces the state and advances the act. Each Update turns vertical movement into distance and
 * score and raises speeds, and TransitionOut only disables npc spawning.
 */
using UnityEngine;
using Assets.Utilities;
using Assets.Utilities.MessageBus;
using GarnoLin.Infinity.InGame;
using GarnoLin.Infinity.InGame.Enemy;
using GarnoLin.Infinity.InGame.Player;
using GarnoLin.Infinity.InGame.Ui;

namespace Assets.InGame.Scripts.States
{
	public class GamePlayState : IGameState
    {
        GameManager game;
        PlayerController player;
        EnemyManager enemies;
        ScoreScript score;
        float lastPos;
        Vector3 stateStartPosition;
        private bool setMusic;

        /// <summary>
        /// NewGameEntranceState passes false because it cross-fades the zone music itself;
        /// ZoneTransitionState passes true after switching zones.
        /// </summary>
        public GamePlayState(bool setMusic)
        {
            this.setMusic = setMusic;
            StateName = Name.ZoneState;
        }

        public override void TransitionIn()
        {
            Logger.Log("GamePlayState", "TransitionIn", "Starting transition in", Logger.Level.Verbose);
            game = GameManager.Instance;
            
            player = PlayerController.Instance;
            enemies = EnemyManager.Instance;
            score = Object.FindObjectOfType<ScoreScript> ();
            game.CurrentScrollSpeed = game.verticalMoveSpeed;
            player.VerticalMoveSpeed = game.CurrentScrollSpeed;
            // Taken at entry so the first Update scores only movement made in this state.
            lastPos = player.transform.position.y;
            Logger.Log("GamePlayState", "TranistionIn", "Setting npc list for zone: " + game.CurrentZone.Name + " id: " 
                + game.CurrentZone.Id, Logger.Level.Verbose);
            enemies.SetNpcList (game.CurrentZone.npcs);
            player.StopShooting();
            player.StartShooting();
            // Boss distance is measured from where the player stands at entry.
            stateStartPosition = player.transform.position;
            for (int i = 0; i < DifficultyManager.Instance.NumberOfPreloadedIntervals; i++)
            {
                game.UpdateDifficultyIntervals(false);
            }

            if (setMusic)
            {
                AudioHelper.Instance.CrossFadeBgMusic(game.CurrentZone.backgroundMusic, 2f);
                AmbientSoundHelper.Instance.CrossFadeBgMusic(game.CurrentZone.AmbientMusic, 2f);
            }
            MessageBus.Instance.PublishMessage(new StateChangeMessage(StateName));
            game.NextAct();
            Logger.Log("GamePlayState", "TransitionIn", "ending transition in", Logger.Level.Verbose);
        }

        public override void TransitionOut()
        {
            Logger.Log("GamePlayState", "TransitionOut", "Starting", Logger.Level.Verbose);
            MessageBus.Instance.PublishMessage(new DisableNpcSpawnMessage());
            Logger.Log("GamePlayState", "TransitionOut", "Ending", Logger.Level.Verbose);
        }

        public override void Update()
        {
            // Example: y going from 10.0 to 10.5 with scorePerUnitTravelled 20 adds 10 points; the
            // int cast truncates, so a step of 0.04 at that rate adds nothing.
            var dist = player.transform.position.y - lastPos;
            game.DistanceTravelled += dist;
            // score update
            score.AddScore((int)(dist * game.scorePerUnitTravelled));
            lastPos = player.transform.position.y;
            game.IncreaseMoveSpeed();
            game.UpdatePlayerMoveSpeed();
            game.UpdateDifficultyIntervals(true);

            // state transition
            if ((player.transform.position - stateStartPosition).magnitude > game.CurrentZone.bossTriggerDistance)
            {
                // The check uses full 3D distance, so start (0,0,0) and now (3,4,0) gives 5; once
                // that exceeds bossTriggerDistance the boss state begins.
                Logger.Log("GamePlayState", "Update", "Triggering boss fight", Logger.Level.Verbose);
                game.StateTransition(new BossState());
            }
        }
	}
}
