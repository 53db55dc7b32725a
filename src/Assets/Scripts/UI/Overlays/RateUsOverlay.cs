/*
 * Asks the player to rate the game and routes the answer. Pressing rate reads the stored
 * connection test result: on a device without a connection it starts a new network test and acts
 * when the result message arrives, while in the editor fakeSuccessInEditor chooses the success or
 * failure path. Success opens the store rating page and summons the reward overlay through the
 * death overlay controller; failure or "later" rerolls the plays-until-next-offer counter. When
 * the connection failed or reward overlay finishes leaving, this overlay leaves too, and an
 * accepted reward adds its coins to the bank.
 */
using GarnoLin.Infinity.Utilities;
using Assets.Scripts.Online;
using Assets.Utilities.MessageBus;
using UnityEngine;

namespace Assets.Scripts.UI.Overlays
{
    /// <summary>
    /// A custom type of overlay that is meant to be shown
    /// when the player is asked to rate the game
    /// </summary>
    public class RateUsOverlay : OverlayBase
    {
        #region Constants
        /// <summary>
        /// The address that points to the market place
        /// </summary>
        private const string AndroidMarketAddress = "market://details?id=com.valnolix.alexginfinity";

        private const string EntranceClip = "Rating_OL_Entrance";
        private const string ExitClip = "Rating_OL_Exit";
        #endregion

        #region Editor Properties
        [SerializeField]
        private int ratingMinWait = 3;

        [SerializeField]
        private int ratingMaxWait = 5;

        [SerializeField]
        private bool fakeSuccessInEditor;
        #endregion

        #region Internal State
        private ContinueAndDeathOverlayController controller;

        private ColliderEnableListener colliderToggle;
        #endregion

        #region Unity Methods
        protected override string EntranceClipName { get { return EntranceClip; } }

        protected override string ExitClipName { get { return ExitClip; } }

        protected override void Awake()
        {
            base.Awake();

            controller = FindObjectOfType<ContinueAndDeathOverlayController>();
            colliderToggle = GetComponent<ColliderEnableListener>();

            TypeOfOverlay = OverlayType.Rating;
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

        private void ProcessSystemEvents(Message msg)
        {
            if (msg is ConnectionTestResultMessage)
            {
                // The result of the test started in OnRateButtonPressed comes back here and picks
                // the rating page or the failure overlay.
                bool isOnline = (msg as ConnectionTestResultMessage).IsOnline;
                ProcessNetworkTestResult(isOnline);
            }
            else if (msg is TransitionOutDoneMessage)
            {
                OverlayType type = (msg as TransitionOutDoneMessage).Type;

                if (type == OverlayType.ConnectionFailed)
                {
                    TransitionOut();
                }
                else if (type == OverlayType.Reward)
                {
                    // A bus message re-enables colliders before leaving, since this overlay's
                    // colliders were turned off when the reward overlay was summoned.
                    MessageBus.Instance.PublishMessage(new ColliderEnableMessage(true));
                    TransitionOut();
                }
            }
            else if (msg is RatingRewardAcceptedMessage)
            {
                int coins = (msg as RatingRewardAcceptedMessage).Coins;

                // The reward is added to the banked coins, e.g. 4000 with the reward overlay's
                // default coinCount.
                PlayerState.Instance.CoinsInBank += coins;
            }
        }
        #endregion
        #region Acceptance
        /// <summary>
        /// Meant to be what the button calls
        /// </summary>
        public void OnRateButtonPressed()
        {
            // Branch order matters: a device failure triggers a retest first, then the editor
            // cases; in the editor, fakeSuccessInEditor false takes the second branch and true the
            // third, while a device that passed reaches the third through IsReallyConnected.
            if (IsReallyDisconnected())
            {
                PersistentGameServices.Instance.TestNetwork();
            }
            else if (IsEditorDisconnected())
            {
                ResetCounter();
                SummonConnectionFailedOverlay();
            }
            else if (IsReallyConnected() || IsEditorConnected())
            {
                SystemState.Instance.UserHasRated = true;
                AndroidNativeUtility.OpenAppRatingPage(AndroidMarketAddress);
                SummonThanksOverlay();
            }
        }

        private bool IsReallyDisconnected()
        {
            // Reads the result of a network test that has already run; it does not start one.
            return !PersistentGameServices.Instance.ConnectionTestResult && !Application.isEditor;
        }

        private bool IsReallyConnected()
        {
            return PersistentGameServices.Instance.ConnectionTestResult && !Application.isEditor;
        }

        private bool IsEditorDisconnected()
        {
            return Application.isEditor && !fakeSuccessInEditor;
        }

        private bool IsEditorConnected()
        {
            return Application.isEditor && fakeSuccessInEditor;
        }
        #endregion

        #region Refusal or Delay
        /// <summary>
        /// Meant for the refusal button
        /// </summary>
        public void OnLaterButtonPressed()
        {
            ResetCounter();

            TransitionOut();
        }
        #endregion

        #region Helpers
        private void ProcessNetworkTestResult(bool result)
        {
            if (result)
            {
                AndroidNativeUtility.OpenAppRatingPage(AndroidMarketAddress);
                SummonThanksOverlay();
            }
            else
            {
                ResetCounter();
                SummonConnectionFailedOverlay();
            }
        }

        /// <summary>
        /// Summons the connection failed overlay
        /// </summary>
        private void SummonConnectionFailedOverlay()
        {
            // Colliders stay off while the other overlay is shown; this overlay leaves when that
            // overlay's exit is reported in ProcessSystemEvents.
            colliderToggle.DisableColliders();

            controller.SummonConnectionFailedOverlay();
        }

        /// <summary>
        /// Summons the thanks overlay
        /// </summary>
        private void SummonThanksOverlay()
        {
            colliderToggle.DisableColliders();

            controller.SummonRatingRewardOverlay();
        }

        /// <summary>
        /// Resets the count needed to play the next rating
        /// </summary>
        private void ResetCounter()
        {
            // With int bounds Random.Range excludes the maximum, so the + 1 makes ratingMaxWait
            // reachable: with 3 and 5 the count becomes 3, 4 or 5.
            SystemState.Instance.RatingPlaysCount = Random.Range(ratingMinWait, ratingMaxWait + 1);
        }
        #endregion

        #region Overrides
        public override void Initiate()
        {
            colliderToggle.DisableColliders();

            if (transInDoneCB == null)
            {
                // Added only while the callback is empty, so reuse of this pooled overlay does not
                // stack handlers; OnDestroy removes it.
                transInDoneCB += colliderToggle.EnableColliders;
            }

            base.Initiate();
        }

        public override void TransitionOut()
        {
            // Colliders go off before the exit animation starts, so the buttons cannot be pressed
            // again while the overlay leaves.
            colliderToggle.DisableColliders();

            base.TransitionOut();
        }
        #endregion
    }
}
