/*
 * Asks whether to connect. Connect and Cancel each play a click and store the choice in
 * SystemState.ChoseToLoginToGPG. Each then publishes an AttemptConnectionMessage carrying that
 * same bool. Colliders stay disabled until the entrance transition completes and are disabled
 * again when the overlay transitions out.
 */
using UnityEngine;
using GarnoLin.Infinity.Utilities;
using Assets.Scripts.SoundEffects;
using Assets.Utilities.MessageBus;

namespace Assets.Scripts.UI.Overlays
{
    [RequireComponent(typeof(ColliderEnableListener))]
    public class StoreConnectToGPGOverlay : StoreConnectOverlayBase
    {
        private ColliderEnableListener colliderToggle;

        protected override void Awake()
        {
            base.Awake();
            colliderToggle = GetComponent<ColliderEnableListener>();

            TypeOfOverlay = OverlayType.AttemptConnection;
        }

        void OnDestroy()
        {
            transInDoneCB -= colliderToggle.EnableColliders;
        }

        public void OnCancelClicked()
        {
            StoreSoundEffects.Instance.PlayButtonClick();
            // The choice is written to SystemState before the message is published, so any
            // receiver of the message already sees the stored decision.
            SystemState.Instance.ChoseToLoginToGPG = false;
            MessageBus.Instance.PublishMessage(new AttemptConnectionMessage(false));
        }

        public void OnConnectClicked()
        {
            StoreSoundEffects.Instance.PlayButtonClick();
            SystemState.Instance.ChoseToLoginToGPG = true;
            MessageBus.Instance.PublishMessage(new AttemptConnectionMessage(true));
        }

        public override void Initiate()
        {
            colliderToggle.DisableColliders();
            // The handler is added only when transInDoneCB is empty, so repeated Initiate calls
            // register EnableColliders once.
            if (transInDoneCB == null)
            {
                transInDoneCB += colliderToggle.EnableColliders;
            }
        }

        public override void TransitionOut()
        {
            colliderToggle.DisableColliders();
            base.TransitionOut();
        }
    }
}
