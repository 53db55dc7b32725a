using Assets.Scripts.UI.InGame;
using Assets.Scripts.UI.Widgets;
using Assets.Utilities.MessageBus;
using System;
using System.Collections;
using Assets.Scripts.SoundEffects;
using UnityEngine;

namespace Assets.Scripts.UI.Overlays
{
    /// <summary>
    /// A custom type of scoreboard that is designed to be aggregated inside Pause overlay
    /// </summary>
    public sealed class PauseOverlay : PersonalScoreboard
    {
        #region Constants
        private const string EntranceClip = "Entrance";
        private const string ExitClip = "Exit";
        private const string SettingsReEntryClip = "PauseMenuSettingsReturn";
        private const string SettingsExitClip = "PauseMenuSettingsExit";
        #endregion

        #region Editor Properties
        [SerializeField]
        private QuestProgressBar questProgress;
        #endregion

        #region Internal State
        private enum PauseState
        {
            Pause,
            Settings
        }

        private PauseState internalState;

        private bool unpause = false;
        private bool hasCounted = false;
        #endregion

        #region Unity Methods
        protected override string EntranceClipName { get { return EntranceClip; } }

        protected override string ExitClipName { get { return ExitClip; } }

        protected override void Awake()
        {
            base.Awake();

            // This actually requires a lot of explanation

            // The pause overlay runs in two selves
            // Normal pause mode: can be interacted with when the game is in a state of pause
            // Settings mode: can be interacted with when we want to display settings
            
            // So, most of the time (except settings), the pause overlay state machine stays in Normal pause mode
            // and interact with game only via messages, making it the go-to overlay for all communications in game related to the
            // transitions into and out of play

            // This concept was introduced for simplicity in code for when the settings menu overlays the pause overlay

            TypeOfOverlay = OverlayType.Pause;
        }

        private void Start()
        {
            MessageBus.Instance.AddReceiver(Message.MessageType.SystemEvent, ProcessSystemEvents);
        }

        private void OnDestroy()
        {
            MessageBus.Instance.RemoveReceiver(Message.MessageType.SystemEvent, ProcessSystemEvents);
        }
        #endregion

        #region Event Handlers
        private void ProcessSystemEvents(Message msg)
        {
            switch (internalState)
            {
                case PauseState.Pause:
                    PauseTransitions(msg);
                    break;
                case PauseState.Settings:
                    SettingsTransitions(msg);
                    break;
            }
        }

        // PauseState.Pause
        private void PauseTransitions(Message msg)
        {
            if (msg is TransitionOutDoneMessage)
            {
                OverlayType type = (msg as TransitionOutDoneMessage).Type;

                if (type == OverlayType.Pause)
                {
                    // if returning from a continue selection
                    if (unpause)
                    {
                        MessageBus.Instance.PublishMessage(new PauseMessage(false));
                    }

                    Return();
                }
            }
            else if (msg is ShowSettingsUIMessage)
            {
                internalState = PauseState.Settings;

                TransitionOutForSettings();
            }
            else if (msg is TransitionInDoneMessage && (msg as TransitionInDoneMessage).Type == OverlayType.Pause)
            {
                if (hasCounted == false)
                {
                    hasCounted = true;
                    StartCounting();
                }
            }
        }

        // PauseState.Settings
        private void SettingsTransitions(Message msg)
        {
            if (msg is ShowSettingsUIMessage)
            {
                bool show = (msg as ShowSettingsUIMessage).Show;
                if (!show)
                {
                    internalState = PauseState.Pause;

                    TransitionInForSettings();
                }
            }
        }
        #endregion

        #region Pause Methods
        /// <summary>
        /// Meant to be what the continue button calls
        /// </summary>
        public void OnContinueButtonPressed()
        {
            unpause = true;
            ExitPauseHelper();
        }

        /// <summary>
        /// Meant to be what the restart button calls
        /// </summary>
        public void OnRestartButtonPressed()
        {
            RetryPressedCommon();
        }

        /// <summary>
        /// Meant to be what the home button calls
        /// </summary>
        public void OnQuitButtonPressed()
        {
            QuitPressedCommon();
        }

        /// <summary>
        /// This method stages the collection toggling
        /// </summary>
        /// <returns></returns>
        protected override IEnumerator TransitionInHelper()
        {
            return AnimatedTransitionHelper(
                entranceDelay, 
                EntranceClipName,
                new TransitionInDoneMessage(TypeOfOverlay, gameObject),
                GameSoundEffects.Instance.PlayPauseEffect,
                shouldPlayEntranceEffect,
                null);
        }

        /// <summary>
        /// This method stages the collection toggling
        /// </summary>
        public void TransitionOutForSettings()
        {
            StartCoroutine(AnimatedTransitionHelper(
                0f,
                SettingsExitClip,
                new TransitionOutDoneMessage(TypeOfOverlay, null),
                GameSoundEffects.Instance.PlayPanelEffect, 
                shouldPlayExitEffect,
                null));
        }

        /// <summary>
        /// This method stages the collection toggling
        /// </summary>
        public void TransitionInForSettings()
        {
            StartCoroutine(AnimatedTransitionHelper(
                0f,
                SettingsReEntryClip,
                new TransitionInDoneMessage(TypeOfOverlay, null),
                GameSoundEffects.Instance.PlayPanelEffect, 
                shouldPlayEntranceEffect,
                null));
        }
        #endregion

        public override void Initiate()
        {
            hasCounted = false;

            questProgress.UpdateQuestInfo();

            base.Initiate();
        }
    }
}
