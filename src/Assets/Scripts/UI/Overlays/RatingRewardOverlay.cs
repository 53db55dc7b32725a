/*
 * Shows a localized thank-you line with the coin reward and, when accepted, marks the user as
 * rated, publishes the reward amount and transitions out. Colliders are off from Initiate until
 * the entrance transition finishes and off again during the exit, and the reward text is rebuilt
 * each time the object is enabled.
 */
using GarnoLin.Infinity.Utilities;
using Assets.Utilities.MessageBus;
using UnityEngine;

namespace Assets.Scripts.UI.Overlays
{
    /// <summary>
    /// A custom type of overlay that is meant to be shown
    /// to reward the player with coins for rating the game
    /// </summary>
    [RequireComponent(typeof(ColliderEnableListener))]
    public class RatingRewardOverlay : OverlayBase
    {
        #region Constants
        private const string EntranceClip = "InGame_ConnectionFailed_OL_Entrance";
        private const string ExitClip = "InGame_ConnectionFailed_OL_Exit";

        private const string MessageKey = "RatingCoins";

        private const string RewardMessageDefault = "Have {0} coins as thanks!";
        #endregion

        #region Editor Properties
        [SerializeField]
        private tk2dTextMesh coinCountDisplay;

        [SerializeField]
        private int coinCount = 4000;
        #endregion

        #region Internal State
        private ColliderEnableListener colliderToggle;
        #endregion

        #region Unity Methods
        protected override string EntranceClipName { get { return EntranceClip; } }

        protected override string ExitClipName { get { return ExitClip; } }

        protected override void Awake()
        {
            base.Awake();

            colliderToggle = GetComponent<ColliderEnableListener>();

            TypeOfOverlay = OverlayType.Reward;
        }

        private void OnDestroy()
        {
            transInDoneCB -= colliderToggle.EnableColliders;
        }
        #endregion

        #region Acceptance
        /// <summary>
        /// Meant to be what the chainable object calls
        /// </summary>
        public void OnAcceptPressed()
        {
            SystemState.Instance.UserHasRated = true;

            // The coins are not banked here; RateUsOverlay adds them when it receives this
            // message.
            MessageBus.Instance.PublishMessage(new RatingRewardAcceptedMessage(coinCount));

            TransitionOut();
        }
        #endregion

        private void OnEnable()
        {
            // Looks up the format under MessageKey with the English text as fallback; {0} is
            // filled with coinCount, e.g. "Have 4000 coins as thanks!" with the default.
            string rewardFormat = Lean.DynamicTranslator.GetLocalizedText(MessageKey, RewardMessageDefault);

            coinCountDisplay.text = string.Format(rewardFormat, coinCount);
        }

        #region Overrides
        public override void Initiate()
        {
            colliderToggle.DisableColliders();

            if (transInDoneCB == null)
            {
                // Added only while the callback is empty, so each reuse of this pooled overlay
                // keeps a single handler; OnDestroy removes it.
                transInDoneCB += colliderToggle.EnableColliders;
            }

            base.Initiate();
        }

        public override void TransitionOut()
        {
            // Colliders go off before the exit starts, so accept cannot be pressed again while
            // leaving.
            colliderToggle.DisableColliders();

            base.TransitionOut();
        }
        #endregion
    }
}
