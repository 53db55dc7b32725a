/*
 * Drives the main-menu dialog that prompts a connection attempt and keeps its colliders off while
 * it animates. Initiate turns the colliders off and hooks ColliderEnableListener.EnableColliders
 * onto transInDoneCB, so input returns only when that entrance-done callback fires. TransitionOut
 * turns the colliders off again before the exit plays. Awake fills in the collider listener and
 * the AttemptConnection overlay type, which later transition messages carry.
 */
namespace Assets.Scripts.UI.Overlays
{
    using UnityEngine;

    /// <summary>
    /// The dialog to prompt a connect attempt.
    /// </summary>
    [RequireComponent(typeof(ColliderEnableListener))]
    public class MainMenuConnectDialogOverlay : DialogBase
    {
        #region Fields
        private const string EntranceClip = "MainMenu_GeneralConnectOL_Entrance";
        private const string ExitClip     = "MainMenu_GeneralConnectOL_Exit";
        private ColliderEnableListener colliderToggle;
        #endregion


        #region Overrides
        #region Properties
        protected override string EntranceClipName
        {
            get { return MainMenuConnectDialogOverlay.EntranceClip; }
        }

        protected override string ExitClipName
        {
            get { return MainMenuConnectDialogOverlay.ExitClip; }
        }
        #endregion

        #region Unity Methods
        protected override void Awake()
        {
            base.Awake();
            this.colliderToggle = this.GetComponent<ColliderEnableListener>();
            this.TypeOfOverlay = OverlayType.AttemptConnection;
        }

        private void OnDestroy()
        {
            this.transInDoneCB -= this.colliderToggle.EnableColliders;
        }
        #endregion

        #region Public Methods
        public override void Initiate()
        {
            this.colliderToggle.DisableColliders();
            // The null check stops EnableColliders from being added again each time a reused
            // instance is initiated; a plain += would stack one more call per Initiate.
            if (null == this.transInDoneCB)
            {
                // Set up the callback to enable colliders
                this.transInDoneCB += this.colliderToggle.EnableColliders;
            }

            base.Initiate();
        }

        public override void TransitionOut()
        {
            this.colliderToggle.DisableColliders();
            base.TransitionOut();
        }
        #endregion
        #endregion
    }
}
