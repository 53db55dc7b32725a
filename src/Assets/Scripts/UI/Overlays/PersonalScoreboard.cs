using Assets.Scripts.UI.InGame;
using Assets.Scripts.UI.Widgets;
using Assets.Utilities.MessageBus;
using GarnoLin.Infinity.Utilities;
using GarnoLin.Infinity.InGame.Utilities;
using UnityEngine;
using Assets.Scripts.Game;
using Assets.Scripts.Online;
using Assets.Scripts.SoundEffects;

namespace Assets.Scripts.UI.Overlays
{
    /// <summary>
    /// A custom type of scoreboard that is designed to be aggregated inside gameover overlay
    /// </summary>
    [RequireComponent(typeof(ColliderEnableListener))]
    public abstract class PersonalScoreboard : OverlayBase
    {
        #region Editor Properties
        [SerializeField]
        private float totalCountTime = 1f;

        [SerializeField]
        private LinearTimedCounter scoreCounter;

        [SerializeField]
        private LinearTimedCounter coinsCounter;

        [SerializeField]
        private LinearTimedCounter bugCounter;

        [SerializeField]
        private LinearTimedCounter distanceCounter;
        #endregion

        #region Internal State
        protected ColliderEnableListener colliderToggle;

        private UISoundEffectManager sfx;

        private InGameUIMessenger messenger;

        private ScoreKeeper scorekeep;

        private bool isInteractive = true;
        #endregion

        #region Unity Methods
        protected override void Awake()
        {
            base.Awake();
            
            scorekeep = FindObjectOfType<ScoreKeeper>();

            sfx = FindObjectOfType<UISoundEffectManager>();

            messenger = FindObjectOfType<InGameUIMessenger>();

            colliderToggle = GetComponent<ColliderEnableListener>();
        }

        private void Start()
        {
            colliderToggle.DisableColliders();

            MessageBus.Instance.AddReceiver(Message.MessageType.SystemEvent, ProcessSystemEvents);
        }

        private void OnDestroy()
        {
            MessageBus.Instance.RemoveReceiver(Message.MessageType.SystemEvent, ProcessSystemEvents);
        }

        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape) && isInteractive)
            {
                QuitPressedCommon();
            }
        }
        #endregion

        #region Event Handlers
        private void ProcessSystemEvents(Message msg)
        {
            if (msg is TransitionInDoneMessage && (msg as TransitionInDoneMessage).Type == TypeOfOverlay)
            {
                colliderToggle.EnableColliders();
            }
        }
        #endregion

        /// <summary>
        /// Starts the counting animations that play when scoreboard is first shown
        /// </summary>
        public void StartCounting()
        {
            MessageBus.Instance.PublishMessage(new CountingSoundMessage(true));
            scoreCounter.StartCounting(0, scorekeep.CurrentScore, totalCountTime);
            bugCounter.StartCounting(0, scorekeep.BugsKilled, totalCountTime);
            distanceCounter.StartCounting(0, scorekeep.TotalDistanceTravelled, totalCountTime);
            coinsCounter.StartCounting(0, scorekeep.CoinsCollected, totalCountTime);
        }

        #region Helpers
        /// <summary>
        /// Represents a general action that plays whenever a button is pressed for a retry
        /// </summary>
        protected void RetryPressedCommon()
        {
            // Let him proceed with the actual logic
            ButtonPressGeneral();

            ReturnInGameUI();

            StopAllTransitions();

            TransitionOut();

            MessageBus.Instance.PublishMessage(new RetryMessage());
        }

        /// <summary>
        /// Represents a general action that plays whenever a button is pressed for a quit
        /// </summary>
        protected void QuitPressedCommon()
        {
            // Let him proceed with the actual logic
            ButtonPressGeneral();

            StopAllTransitions();

            TransitionOut();

            MessageBus.Instance.PublishMessage(new QuitGameMessage());
        }

        /// <summary>
        /// This is what the client calls when continuing is backed out
        /// </summary>
        protected void ExitPauseHelper()
        {
            ButtonPressGeneral();
            ReturnInGameUI();
            StopAllTransitions();
            TransitionOut();
        }
        #endregion

        #region UI Interactions
        /// <summary>
        /// Plays general button press SFX
        /// </summary>
        private void ButtonPressGeneral()
        {
            sfx.PlayButtonClickSFX();
        }

        /// <summary>
        /// Returns in game UI to regular lay out
        /// </summary>
        private void ReturnInGameUI()
        {
            messenger.ReturnPauseButton();
            messenger.RemoveSettingsButton();
        }
        #endregion

        #region Overrides
        public override void TransitionOut()
        {
            // Used to stop panel sfx
            MessageBus.Instance.PublishMessage(new CountingSoundMessage(false));

            base.TransitionOut();
        }

        public override void Initiate()
        {
            bugCounter.Reset();
            coinsCounter.Reset();
            distanceCounter.Reset();
            scoreCounter.Reset();

            base.Initiate();
        }
        #endregion
    }
}
