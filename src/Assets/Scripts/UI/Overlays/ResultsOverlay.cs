using Assets.Scripts.UI.InGame;
using Assets.Scripts.UI.Quests;
using Assets.Utilities.MessageBus;
using GarnoLin.Infinity.Utilities;
using UnityEngine;
using System;

namespace Assets.Scripts.UI.Overlays
{
    /// <summary>
    /// A custom type of scoreboard that is designed to be aggregated inside gameover overlay
    /// </summary>
    public sealed class ResultsOverlay : PersonalScoreboard
    {
        #region Constants
        private const string EntranceClip = "ResultsEntrance";
        private const string ExitClip = "ResultsExit";
        #endregion

        #region Editor Properties
        [SerializeField]
        private bool showRatingInEditor = true;

        [SerializeField]
        private bool considerCountInEditor = false;

        [SerializeField]
        private bool fakeQuestCompleteInEditor = false;
        #endregion

        #region Internal State
        private enum GameOverState
        {
            Normal,
            QuestReward,
            Sharing,
            RateOffer,
            ConnectionFailed,
            ThanksReward
        }

        private ContinueAndDeathOverlayController controller;

        private QuestManagerBase questManager;

        private GameOverState internalState;

        private bool questToProcess;

        private bool ratingToProcess;
        #endregion

        #region Unity Methods
        protected override string EntranceClipName { get { return EntranceClip; } }

        protected override string ExitClipName { get { return ExitClip; } }

        protected override void Awake()
        {
            base.Awake();

            // This actually requires a lot of explanation

            // The gameover overlay runs in two selves
            // Normal gameover mode: can be interacted with when the game is in a state of gameover
            // Sharing mode: can be interacted with when we want to share screenshots

            // So, most of the time, the gameover overlay state machine stays in Normal gameover mode
            // and interact with game only via messages, making it the go-to overlay for all communications in game related to the
            // transitions into and out of play

            // Disable colliders within normal game over mode when sharing or process other processes

            TypeOfOverlay = OverlayType.GameOver;

            // Inserted as a result of the need to integrate more transparent quest information across the game
            questManager = FindObjectOfType<QuestManagerBase>();

            controller = FindObjectOfType<ContinueAndDeathOverlayController>();

            colliderToggle = GetComponent<ColliderEnableListener>();
        }

        private bool CheckQuestProcessing()
        {
            bool isOnlyQuestToClaimToday = !questManager.HasClaimedToday && questManager.IsQuestComplete;
            bool editorStateQuestComplete = Application.isEditor && fakeQuestCompleteInEditor;

            return isOnlyQuestToClaimToday || editorStateQuestComplete;
        }

        private bool CheckRatingProcessing()
        {
            bool ratingCountReached = SystemState.Instance.RatingPlaysCount == 0;

            bool isRatingNotSeen = !Application.isEditor &&
                    (ratingCountReached && !SystemState.Instance.UserHasRated);

            bool editorStateRatingReachedCount = Application.isEditor &&
                    (showRatingInEditor && (!considerCountInEditor || ratingCountReached));

            return isRatingNotSeen || editorStateRatingReachedCount;
        }

        private void Start()
        {
            MessageBus.Instance.AddReceiver(Message.MessageType.SystemEvent, ProcessSystemEvents);
        }

        private void OnDestroy()
        {
            transInDoneCB -= colliderToggle.EnableColliders;
            MessageBus.Instance.RemoveReceiver(Message.MessageType.SystemEvent, ProcessSystemEvents);
        }
        #endregion

        #region Event Handlers
        private void ProcessSystemEvents(Message msg)
        {
            switch(internalState)
            {
                case GameOverState.Normal:
                    ProcessNormalEvents(msg);
                    break;
                case GameOverState.QuestReward:
                    ProcessQuestRewardEvents(msg);
                    break;
                case GameOverState.RateOffer:
                    ProcessRateOfferEvents(msg);
                    break;
                case GameOverState.Sharing:
                    ProcessSharingEvents(msg);
                    break;
            }
        }

        // GameOverState.Normal
        private void ProcessNormalEvents(Message msg)
        {
            if (msg is ScreenshotShowingMessage)
            {
                bool showing = (msg as ScreenshotShowingMessage).Showing;
                if (showing)
                {
                    internalState = GameOverState.Sharing;
                    colliderToggle.DisableColliders();
                }
            }
        }

        // GameOverState.QuestReward
        private void ProcessQuestRewardEvents(Message msg)
        {
            if (msg is TransitionOutDoneMessage)
            {
                OverlayType type = (msg as TransitionOutDoneMessage).Type;

                if (type == OverlayType.QuestClaim)
                {
                    questManager.ClaimReward();

                    if (ratingToProcess)
                    {
                        internalState = GameOverState.RateOffer;
                        ratingToProcess = false;

                        SummonRatingOverlay();
                    }
                    else
                    {
                        internalState = GameOverState.Normal;
                        colliderToggle.EnableColliders();
                    }
                }
            }
        }


        // GameOverState.RateOffer
        private void ProcessRateOfferEvents(Message msg)
        {
            if (msg is TransitionOutDoneMessage)
            {
                OverlayType type = (msg as TransitionOutDoneMessage).Type;

                if (type == OverlayType.Rating)
                {
                    internalState = GameOverState.Normal;
                    colliderToggle.EnableColliders();
                }
            }
        }

        // GameOverState.Sharing
        private void ProcessSharingEvents(Message msg)
        {
            if (msg is ScreenshotShowingMessage)
            {
                bool showing = (msg as ScreenshotShowingMessage).Showing;
                if (!showing)
                {
                    internalState = GameOverState.Normal;
                    colliderToggle.EnableColliders();
                }
            }
        }
        #endregion

        #region Navigation
        /// <summary>
        /// Meant to be what the restart button calls
        /// </summary>
        public void OnRestartButtonPressed()
        {
            RetryPressedCommon();
        }

        /// <summary>
        /// Meant to be what the share button calls
        /// </summary>
        public void OnShareButtonPressed()
        {
            MessageBus.Instance.PublishMessage(new ShareMessage(true));
        }

        /// <summary>
        /// Meant to be what the quit button calls
        /// </summary>
        public void OnQuitButtonPressed()
        {
            QuitPressedCommon();
        }

        /// <summary>
        /// Meant to be what the bonus button calls
        /// </summary>
        public void OnDailyBugBonusPressed()
        {
            MessageBus.Instance.PublishMessage(new ColliderEnableMessage(false));

            MessageBus.Instance.PublishMessage(new TransitionToMiniGameMessage());

            TransitionOut();
        }
        #endregion

        #region Helpers
        /// <summary>
        /// Summons the quest reward overlay
        /// </summary>
        private void SummonQuestRewardOverlay()
        {
            controller.SummonQuestRewardOverlay();
        }

        private void SummonRatingOverlay()
        {
            controller.SummonRateUsOverlay();
        }
        #endregion

        #region Overrides
        public override void Initiate()
        {
            colliderToggle.DisableColliders();

            ratingToProcess = CheckRatingProcessing();

            if (transInDoneCB == null)
            {
                transInDoneCB += HandleTransitionInDone;
            }

            base.Initiate();
        }

        public override void TransitionOut()
        {
            colliderToggle.DisableColliders();

            base.TransitionOut();
        }

        private void HandleTransitionInDone()
        {
            StartCounting();

            // The run's records, with its points and distance tokens, are in by now
            questToProcess = CheckQuestProcessing();
            if (questToProcess)
            {
                internalState = GameOverState.QuestReward;
                questToProcess = false;

                SummonQuestRewardOverlay();
            }
            else if (ratingToProcess)
            {
                internalState = GameOverState.RateOffer;
                ratingToProcess = false;

                SummonRatingOverlay();
            }
            else
            {
                colliderToggle.EnableColliders();
            }
        }
        #endregion
    }
}
