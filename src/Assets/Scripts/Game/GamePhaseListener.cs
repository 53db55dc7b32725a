/*
 * Follows the game's states on the message bus and turns them into the run's phase: the zone
 * state is the normal phase, the boss state the boss fight and the zone transition lightspeed.
 * Callbacks registered with RegisterStateChangeCallback hear of each change of phase.
 */
using System;
using Assets.InGame.Scripts;
using Assets.Utilities.MessageBus;
using UnityEngine;

namespace Assets.Scripts.Game
{
    public class GamePhaseListener : MonoBehaviour
    {
        public static GamePhaseListener Instance { get; private set; }

        private Action<GamePhase> stateChanged;

        public GamePhase CurrentPhase { get; private set; }

        private void Awake()
        {
            Instance = this;
            CurrentPhase = GamePhase.Normal;
        }

        private void Start()
        {
            MessageBus.Instance.AddReceiver(Message.MessageType.SystemEvent, ProcessSystemMessage);
        }

        private void OnDestroy()
        {
            MessageBus.Instance.RemoveReceiver(Message.MessageType.SystemEvent, ProcessSystemMessage);
            if (Instance == this)
            {
                Instance = null;
            }
        }

        public void RegisterStateChangeCallback(Action<GamePhase> callback)
        {
            stateChanged += callback;
        }

        public void UnRegisterStateChangeCallback(Action<GamePhase> callback)
        {
            stateChanged -= callback;
        }

        private void ProcessSystemMessage(Message msg)
        {
            if (msg is StateChangeMessage)
            {
                GamePhase phase;
                switch ((msg as StateChangeMessage).Name)
                {
                    case IGameState.Name.BossState: phase = GamePhase.BossFight; break;
                    case IGameState.Name.ZoneTransitionState: phase = GamePhase.Lightspeed; break;
                    default: phase = GamePhase.Normal; break;
                }
                if (phase != CurrentPhase)
                {
                    CurrentPhase = phase;
                    if (stateChanged != null)
                    {
                        stateChanged(phase);
                    }
                }
            }
        }
    }
}
