/*
 * Drives the lightspeed stretch between zones. TransitionIn announces the move using the old
 * zone's nextZoneId, publishes the state change, stops shooting, switches CurrentZone to the next
 * zone and shows the lightspeed banner. Update keeps scoring movement and, after
 * lightSpeedDuration, publishes EndLightSpeedZoneMessage once. System messages then chain the
 * rest: all npcs cleared shows the next-zone banner, player shrink complete finishes the
 * transition out, and zone set-up switches to a new GamePlayState. TransitionOut clears path
 * transitioning, restores the pre-lightspeed scroll speed and unsubscribes.
 */
using UnityEngine;
using Assets.Utilities.MessageBus;
using Assets.Utilities;
using GarnoLin.Infinity.InGame;
using GarnoLin.Infinity.InGame.Ui;
using GarnoLin.Infinity.InGame.Player;
using System.Linq;
using Lean;
using GarnoLin.Infinity.InGame.Path;

namespace Assets.InGame.Scripts.States
{
    public class ZoneTransitionState : IGameState
    {
        GameManager game;
        PlayerController player;
        PathController path;
        ScoreScript score;

        float transitionStartTime;
        float lastPos;
        /// <summary>
        /// Keeps EndLightSpeedZoneMessage to one send per entry; reset in TransitionIn.
        /// </summary>
        bool EndTranstionMessageSent;

        public ZoneTransitionState()
            : base()
        {

        }

        /// <summary>
        /// Prepare for zone transition, clear entities, they will be cleared by Reset message for inside zone transition
        /// </summary>
        public override void TransitionIn()
        {
            Logger.Log("ZoneTransitionState", "TransitionIn", "Starting", Logger.Level.Verbose);
            // Set before the StateChangeMessage below, which reports StateName.
            StateName = IGameState.Name.ZoneTransitionState;
            game = GameManager.Instance;
            player = PlayerController.Instance;
            path = PathController.Instance;
            score = Object.FindObjectOfType<ScoreScript> ();
            lastPos = player.transform.position.y;
            EndTranstionMessageSent = false;
            // Must come before CurrentZone is replaced below, since it reads the outgoing zone's
            // nextZoneId.
            MessageBus.Instance.PublishMessage(new EnterZoneTransitionMessage(game.CurrentZone.nextZoneId));

            Logger.Log("ZoneTransitionState", "TransitionIn", "Destroying all enemies", Logger.Level.Verbose);
            MessageBus.Instance.PublishMessage(new StateChangeMessage(StateName));
            transitionStartTime = Time.time;
            player.StopShooting ();

            // First() throws if no zone has that Id; with duplicate Ids the earliest in zones
            // wins.
            game.CurrentZone = game.zones.Where(z => z.Id == game.CurrentZone.nextZoneId).First();
            // Removed again in TransitionOut so the handler stops firing once this state is left.
            MessageBus.Instance.AddReceiver(Message.MessageType.SystemEvent, ProcessSystemMessage);
            string LightSpeedBannerText = DynamicTranslator.GetLocalizedText("LightSpeed", "Lightspeed!");
            string CrushText = DynamicTranslator.GetLocalizedText("CrushAnts", "Crush the Ants!");
            MessageBus.Instance.PublishMessage(new ShowZoneBannerMessage(LightSpeedBannerText, CrushText, false, true));

            Logger.Log("ZoneTransitionState", "TransitionIn", "Ending", Logger.Level.Verbose);
        }

        public override void TransitionOut()
        {
            Logger.Log("ZoneTransitionState", "TransitionOut", "Starting", Logger.Level.Verbose);
            path.Transitioning = false;
            game.CurrentScrollSpeed = game.PreLightSpeedSpeed;
            MessageBus.Instance.RemoveReceiver(Message.MessageType.SystemEvent, ProcessSystemMessage);
            Logger.Log("ZoneTransitionState", "TransitionOut", "Ending", Logger.Level.Verbose);
        }

        public override void Update()
        {
            // Scores like GamePlayState.Update but leaves DistanceTravelled and the speed increase
            // alone.
            var dist = player.transform.position.y - lastPos;
            // score update
            score.AddScore((int)(dist * game.scorePerUnitTravelled));
            lastPos = player.transform.position.y; 
            game.UpdatePlayerMoveSpeed();
            game.UpdateDifficultyIntervals(false); 
            // Example: started at Time.time 10 with lightSpeedDuration 3, the message goes out on
            // the first frame after 13 and never again.
            if (!EndTranstionMessageSent && Time.time - transitionStartTime > game.lightSpeedDuration)
            {
                Logger.Log("ZoneTransitionState", "Update", "Changing to game play state", Logger.Level.Verbose);
                MessageBus.Instance.PublishMessage(new EndLightSpeedZoneMessage());
                EndTranstionMessageSent = true;
            }
        }

        void ProcessSystemMessage(Message msg)
        {
            if (msg is AllNpcsClearedMessage)
            {
                MessageBus.Instance.PublishMessage(new DisplayNextZoneBannerMessage());
            }
            else if (msg is PlayerShrinkCompleteMessage)
            {
                MessageBus.Instance.PublishMessage(new FinishLightSpeedTransitionOutMessage());
            }
            else if (msg is SetUpNewZoneMessage)
            {
                // true makes the new state cross-fade to the music of CurrentZone, already
                // switched in TransitionIn.
                game.StateTransition(new GamePlayState(true));
            }
        }
    }
}
