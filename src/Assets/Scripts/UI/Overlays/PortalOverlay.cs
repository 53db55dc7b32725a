/*
 * Shows the player's portal count and lets them spend one portal. Each Initiate disables colliders
 * and, while the in-done callback is empty, hooks collider enabling and a timed close onto the end
 * of the entrance transition. UsePortal shows the lowered count at once and defers the actual
 * spending to the end of the exit transition, where ConsumePortal tracks it, publishes a quest
 * token, decrements the count and announces the use.
 */
using Assets.Scripts.Online;
using Assets.Scripts.QuestSystem;
using Assets.Utilities.MessageBus;
using System.Collections;
using UnityEngine;

namespace Assets.Scripts.UI.Overlays
{
    /// <summary>
    /// A custom type of overlay that is meant to be shown
    /// when the player can use a portal
    /// </summary>
    [RequireComponent(typeof(ColliderEnableListener))]
    public class PortalOverlay : OverlayBase
    {
        private const string EntranceClip = "Portal_OL_Entrance";
        private const string ExitClip = "Portal_OL_Exit";

        [SerializeField]
        private tk2dTextMesh display;

        [SerializeField]
        private float waitTime = 8f;

        private ColliderEnableListener colliderToggle;

        private bool used = false;

        protected override string EntranceClipName { get { return EntranceClip; } }

        protected override string ExitClipName { get { return ExitClip; } }

        protected override void Awake()
        {
            base.Awake();
            TypeOfOverlay = OverlayType.Portal;

            colliderToggle = GetComponent<ColliderEnableListener>();
        }

        private void Start()
        {
            // Start runs once per object, so this sets the text on first activation; UsePortal
            // rewrites it afterward.
            display.text = GarnoLin.Infinity.Utilities.CharacterState.Instance.PortalCount.ToString();
        }

        private void OnDestroy()
        {
            transInDoneCB -= colliderToggle.EnableColliders;
            transInDoneCB -= WaitHelper;
        }

        #region Event Handlers
        public void UsePortal()
        {
            used = true;

            // Shows the count one lower before the decrement in ConsumePortal happens, e.g. 3 held
            // displays 2.
            display.text = (GarnoLin.Infinity.Utilities.CharacterState.Instance.PortalCount - 1).ToString();

            colliderToggle.DisableColliders();

            // Spending waits until the exit transition finishes; ConsumePortal unhooks itself
            // first, so a later exit of this pooled overlay does not spend another portal.
            transOutDoneCB += ConsumePortal;

            TransitionOut();
        }

        private void ConsumePortal()
        {
            transOutDoneCB -= ConsumePortal;

            AnalyticsHelper.TrackPortalUse();

            MessageBus.Instance.PublishMessage(new QuestTokenMessage(QuestType.PortalQuest, 1));
            GarnoLin.Infinity.Utilities.CharacterState.Instance.PortalCount--;
            MessageBus.Instance.PublishMessage(new PortalUsedMessage());
        }

        private void WaitHelper()
        {
            StartCoroutine(WaitForGivenTime());
        }
        #endregion

        #region Helpers
        /// <summary>
        /// Started from the entrance-done callback; after waitTime seconds (8 by default) the
        /// overlay closes itself.
        /// </summary>
        private IEnumerator WaitForGivenTime()
        {
            yield return new WaitForSeconds(waitTime);

            TransitionOut();
        }
        #endregion

        #region Overrides
        public override void Initiate()
        {
            StopAllTransitions();
            used = false;

            colliderToggle.DisableColliders();

            // The null check keeps the two handlers from being added again each time this pooled
            // overlay is reused; OnDestroy removes them.
            if (transInDoneCB == null)
            {
                transInDoneCB += colliderToggle.EnableColliders;
                transInDoneCB += WaitHelper;
            }

            base.Initiate();
        }
        #endregion
    }
}
