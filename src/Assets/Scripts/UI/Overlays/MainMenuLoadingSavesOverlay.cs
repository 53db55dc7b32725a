/*
 * Shows the main-menu overlay that covers loading of saved games and leaves when loading finishes
 * or is cancelled. Colliders are switched off in Initiate and in TransitionOut, and switched back
 * on by the entrance-done callback. They are therefore live only between the end of the entrance
 * and the start of the exit. A SaveGamesFinishedMessage or the Cancel button triggers the exit.
 */
namespace Assets.Scripts.UI.Overlays
{
    using Assets.Utilities.MessageBus;
    using UnityEngine;

    /// <summary>
    /// The overlay to indicate loading of saves is in progress.
    /// </summary>
    public class MainMenuLoadingSavesOverlay : OverlayBase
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
            get { return MainMenuLoadingSavesOverlay.EntranceClip; }
        }

        protected override string ExitClipName
        {
            get { return MainMenuLoadingSavesOverlay.ExitClip; }
        }
        #endregion


        #region Unity Methods
        protected override void Awake()
        {
            base.Awake();
            this.colliderToggle = this.GetComponent<ColliderEnableListener>();
            this.TypeOfOverlay = OverlayType.LoadingSaves;
        }

        private void Start()
        {
            MessageBus.Instance.AddReceiver(Message.MessageType.SystemEvent, ProcessSystemEvents);
        }

        private void OnDestroy()
        {
            this.transInDoneCB -= this.colliderToggle.EnableColliders;
            MessageBus.Instance.RemoveReceiver(Message.MessageType.SystemEvent, ProcessSystemEvents);
        }
        #endregion

        #region Public Methods
        public override void Initiate()
        {
            this.colliderToggle.DisableColliders();
            // Adding only when the callback is empty keeps repeated Initiate calls on a reused
            // instance from stacking EnableColliders.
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


        #region Private Methods
        private void ProcessSystemEvents(Message msg)
        {
            // Any SaveGamesFinishedMessage closes the overlay; its content is not inspected.
            if (msg is SaveGamesFinishedMessage)
            {
                this.TransitionOut();
            }
        }
        #endregion


        #region Button Events
        public void CancelClicked()
        {
            // The click sound plays and CancelLoadSavesMessage is published before the exit.
            // Listeners hear about the cancel even if TransitionOut returns early because a
            // transition is running.
            this.PlayButtonClick();
            MessageBus.Instance.PublishMessage(new CancelLoadSavesMessage());
            this.TransitionOut();
        }
        #endregion
    }
}
