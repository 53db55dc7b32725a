/*
 * Connecting overlay. Its colliders stay off while it animates in and come back through
 * transInDoneCB once the entrance finishes. They go off again on TransitionOut. Cancel clears the
 * login choice and publishes a CancelConnectionAttemptMessage.
 */
using UnityEngine;
using GarnoLin.Infinity.Utilities;
using Assets.Scripts.SoundEffects;
using Assets.Utilities.MessageBus;

namespace Assets.Scripts.UI.Overlays
{
    [RequireComponent(typeof(ColliderEnableListener))]
    public class StoreAttemptingConnectionOverlay : StoreConnectOverlayBase
    {
        private ColliderEnableListener colliderToggle;

        protected override void Awake()
        {
            base.Awake();
            colliderToggle = GetComponent<ColliderEnableListener>();

            TypeOfOverlay = OverlayType.Connecting;
        }

        void OnDestroy()
        {
            transInDoneCB -= colliderToggle.EnableColliders;
        }

        public void CancelClicked()
        {
            StoreSoundEffects.Instance.PlayButtonClick();
            SystemState.Instance.ChoseToLoginToGPG = false;
            MessageBus.Instance.PublishMessage(new CancelConnectionAttemptMessage());
        }

        public override void Initiate()
        {
            colliderToggle.DisableColliders();
            // The null check adds the handler only when nothing is registered, so calling Initiate
            // again does not stack duplicate EnableColliders calls.
            if (transInDoneCB == null)
            {
                transInDoneCB += colliderToggle.EnableColliders;
            }
        }

        public override void TransitionOut()
        {
            // Colliders are disabled before the base exit starts, so no button can be pressed
            // while the overlay leaves.
            colliderToggle.DisableColliders();
            base.TransitionOut();
        }
    }
}
