/*
 * Shows the main-menu overlay that stays up while a connection is attempted and removes itself
 * when the attempt ends. Three triggers make it leave: the static OnPlayerConnected and
 * OnPlayerDisconnected events of UM_GameServiceManager, and a ConnectionStateMessage reporting
 * offline. The Cancel button also publishes CancelConnectionAttemptMessage before leaving.
 * Colliders are re-enabled through the entrance-done callback and disabled again as the exit
 * starts.
 */
namespace Assets.Scripts.UI.Overlays
{
    using Assets.Utilities.MessageBus;
    using UnityEngine;

    /// <summary>
    /// The overlay to indicate a connection is in progress.
    /// </summary>
    [RequireComponent(typeof(ColliderEnableListener))]
    public class MainMenuConnectingOverlay : OverlayBase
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
            get { return MainMenuConnectingOverlay.EntranceClip; }
        }

        protected override string ExitClipName
        {
            get { return MainMenuConnectingOverlay.ExitClip; }
        }
        #endregion


        #region Unity Methods
        protected override void Awake()
        {
            base.Awake();
            this.colliderToggle = this.GetComponent<ColliderEnableListener>();
            this.TypeOfOverlay = OverlayType.Connecting;
        }

        private void Start()
        {
            // These are static events, so the subscription outlives this component unless
            // OnDestroy removes it; a destroyed overlay would otherwise still be called.
            UM_GameServiceManager.OnPlayerConnected    += TransitionOut;
            UM_GameServiceManager.OnPlayerDisconnected += TransitionOut;

            MessageBus.Instance.AddReceiver(Message.MessageType.SystemEvent, ProcessSystemEvents);
        }

        private void OnDestroy()
        {
            UM_GameServiceManager.OnPlayerConnected    -= TransitionOut;
            UM_GameServiceManager.OnPlayerDisconnected -= TransitionOut;

            this.transOutDoneCB -= this.colliderToggle.EnableColliders;
            MessageBus.Instance.RemoveReceiver(Message.MessageType.SystemEvent, ProcessSystemEvents);
        }
        #endregion

        #region Public Methods
        public override void Initiate()
        {
            // Unlike the connect dialog, colliders are not turned off here. The null check only
            // stops EnableColliders being added twice on repeat calls.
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


        #region Private Methods
        private void ProcessSystemEvents(Message msg)
        {
            if (msg is ConnectionStateMessage)
            {
                var conMsg = msg as ConnectionStateMessage;

                // Only an offline state closes the overlay through this handler; an online state
                // is ignored here and closes it only via OnPlayerConnected.
                if (false == conMsg.IsOnline)
                {
                    this.TransitionOut();
                }
            }
        }
        #endregion
        #endregion

        #region Button Events
        public void CancelClicked()
        {
            // The cancel request is published before the exit starts. TransitionOut may return
            // without animating if a transition is already running, but the message still goes
            // out.
            MessageBus.Instance.PublishMessage(new CancelConnectionAttemptMessage());
            this.TransitionOut();
        }
        #endregion
    }
}
