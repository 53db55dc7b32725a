namespace Assets.Scripts.UI.Store
{
    using Assets.Utilities.MessageBus;

    public class StoreOnlineManager : UnityEngine.MonoBehaviour 
    {
        [UnityEngine.SerializeField]
        private UnityEngine.GameObject connectionOverlayPrefab = null;

        [UnityEngine.SerializeField]
        private Overlays.OverlayInformation connectionOverlayInfo;

        private UnityEngine.GameObject connectionOverlayInstance = null;

        [UnityEngine.SerializeField]
        private Overlays.OverlayInformation connectingOverlayInfo;

        private UnityEngine.GameObject connectingOverlayInstance = null;

        [UnityEngine.SerializeField]
        private Overlays.OverlayInformation connectionResultInfo;

        private UnityEngine.GameObject connectionResultInstance = null;

        [UnityEngine.SerializeField]
        private UnityEngine.GameObject uiContainer = null;

        private bool attemptSignIn;
        private bool waitingOnResult;
        private bool cancelled;
        private bool gpgResult;

        // Used to simulate a positive result
        // when attempting to connect to GPG
        [UnityEngine.SerializeField]
        private bool fakeSuccessInEditor = true;

        private void Start()
        {
            // Notify the rest of the store of the current connection state
            MessageBus.Instance.PublishMessage(new StoreConnectionStateMessage(UM_GameServiceManager.Instance.IsConnected));

            MessageBus.Instance.AddReceiver(Message.MessageType.SystemEvent, this.ProcessSystemEvents);
        }

        private void OnDestroy()
        {
            MessageBus.Instance.RemoveReceiver(Message.MessageType.SystemEvent, this.ProcessSystemEvents);
        }

        // Where we control the flow of the overlay prompting
        // for an online experience in the Store
        private void ProcessSystemEvents(Message msg)
        {
            // We should only show the overlay if we haven't attempted to connect already
            if (msg is AttemptConnectionMessage &&
                this.connectionOverlayInstance == null)
            {
                // Only allow the user to interact with the overlay's input
                MessageBus.Instance.PublishMessage(new ColliderEnableMessage(false));
                this.SummonAttemptConnectionOverlay();
            }
            // Or if we've attempted to connect already we handle logic
            else if (msg is AttemptConnectionMessage)
            {
                var onlineAttempt = (msg as AttemptConnectionMessage).ShouldAttempt;

                if (onlineAttempt)
                {
                    this.AttemptSignIn();
                }
                else
                {
                    this.DoNotSignIn();
                }
            }
            // Here we are handling specifically which parts need to happen
            // once an overlay is done transitioning out
            else if (msg is TransitionOutDoneMessage)
            {
                var overlayType = (msg as TransitionOutDoneMessage).Type;

                // If player is asking for access to online features
                // summon Connecting overlay and attempt to log in
                if (overlayType == Overlays.OverlayType.AttemptConnection)
                {
                    if (this.attemptSignIn)
                    {
                        this.waitingOnResult = true;
                        this.SummonConnectingOverlay();
                    }
                    // Or if they don't, we give enable the gui back to the player for more menu logic
                    else
                    {
                        MessageBus.Instance.PublishMessage(new ColliderEnableMessage(true));
                    }
                    
                    Destroy(this.connectionOverlayInstance);
                }
                else if (overlayType == Overlays.OverlayType.Connecting)
                {
                    if (this.cancelled)
                    {
                        MessageBus.Instance.PublishMessage(new ColliderEnableMessage(true));
                        this.SummonConnectionResultOverlay(false);
                    }
                    else if (this.connectionResultInstance == null)
                    {
                        this.SummonConnectionResultOverlay(this.gpgResult);
                    }
                    
                    Destroy(this.connectingOverlayInstance);
                }
                // Once the result has been transitioned out, we are done here
                else if (overlayType == Overlays.OverlayType.ConnectionResult)
                {
                    MessageBus.Instance.PublishMessage(new ColliderEnableMessage(true));
                    Destroy(this.connectionResultInstance);
                }
            }
            // The network is tested once the Connecting overlay is in, so that it can leave on the result
            else if (msg is TransitionInDoneMessage &&
                (msg as TransitionInDoneMessage).Type == Overlays.OverlayType.Connecting)
            {
                Online.PersistentGameServices.Instance.TestNetwork();
            }
            // If we're waiting to start the GPG process, we
            // start the process after we've verified we have
            // internet access
            else if (this.waitingOnResult && msg is ConnectionTestResultMessage)
            {
                var result = (msg as ConnectionTestResultMessage).IsOnline;
                this.cancelled = false;

                if (result)
                {
                    this.AttemptGPGConnection();
                }
                else
                {
                    this.gpgResult = false;
                    this.connectingOverlayInstance.GetComponent<Overlays.OverlayBase>().TransitionOut();
                }
            }
            // Exceptional case: if the Connecting overlay is in
            // transition out, we flag it here and cancel the connection process,
            // so a sign-in that ends later no longer reports here
            else if (msg is CancelConnectionAttemptMessage)
            {
                this.waitingOnResult = false;
                this.cancelled = true;
                Online.PersistentGameServices.Instance.AbortNetworkTest();
                UM_GameServiceManager.OnPlayerConnected -= this.OnPlayerConnected;
                UM_GameServiceManager.OnPlayerDisconnected -= this.OnPlayerDisconnected;
                this.connectingOverlayInstance.GetComponent<Overlays.OverlayBase>().TransitionOut();
            }
            // GPG gives us back a bool and we route the logic
            // here and update UI
            else if (msg is StoreConnectionStateMessage)
            {
                this.gpgResult = (msg as StoreConnectionStateMessage).IsOnline;

                // This will result in a Summon Result overlay once transition out is complete (see above)
                this.connectingOverlayInstance.GetComponent<Overlays.OverlayBase>().TransitionOut();
            }
        }

        private void SummonAttemptConnectionOverlay()
        {
            this.connectionOverlayInstance = this.CreateOverlayHelper(this.connectionOverlayInfo);
        }

        private void SummonConnectingOverlay()
        {
            this.connectingOverlayInstance = this.CreateOverlayHelper(this.connectingOverlayInfo);
        }

        private void SummonConnectionResultOverlay(bool result)
        {
            this.connectionResultInstance = this.CreateOverlayHelper(this.connectionResultInfo);
            var instanceScript = this.connectionResultInstance.GetComponent<Overlays.StoreConnectionResultOverlay>();
            instanceScript.SetResult(result);
        }

        public void AttemptSignIn()
        {
            this.attemptSignIn = true;
            this.connectionOverlayInstance.GetComponent<Overlays.OverlayBase>().TransitionOut();
        }

        public void DoNotSignIn()
        {
            this.attemptSignIn = false;
            this.connectionOverlayInstance.GetComponent<Overlays.OverlayBase>().TransitionOut();
        }

        /// <summary>
        /// Creates the overlay helper.
        /// It also returns back the openned overlay instance.
        /// </summary>
        /// <returns>The overlay helper.</returns>
        /// <param name="info">Overlay information.</param>
        public UnityEngine.GameObject CreateOverlayHelper(Overlays.OverlayInformation info)
        {
            var instance = UnityEngine.Object.Instantiate(info.OverlayPrefab.gameObject);
            instance.transform.parent = this.uiContainer.transform;
            instance.transform.localPosition = info.Location;

            var instanceScript = instance.GetComponent<Overlays.OverlayBase>();
            instanceScript.Initiate();
            instanceScript.TransitionIn();

            return instance;
        }

        private void AttemptGPGConnection()
        {
            if (UnityEngine.Application.isEditor)
            {
                MessageBus.Instance.PublishMessage(new StoreConnectionStateMessage(this.fakeSuccessInEditor));
            }
            else
            {
                UM_GameServiceManager.OnPlayerConnected += this.OnPlayerConnected;
                UM_GameServiceManager.OnPlayerDisconnected += this.OnPlayerDisconnected;
                Online.PersistentGameServices.Instance.Connect();
            }
        }

        private void OnPlayerConnected()
        {
            UM_GameServiceManager.OnPlayerConnected -= this.OnPlayerConnected;
            UM_GameServiceManager.OnPlayerDisconnected -= this.OnPlayerDisconnected;
            MessageBus.Instance.PublishMessage(new StoreConnectionStateMessage(true));
        }

        private void OnPlayerDisconnected()
        {
            UM_GameServiceManager.OnPlayerConnected -= this.OnPlayerConnected;
            UM_GameServiceManager.OnPlayerDisconnected -= this.OnPlayerDisconnected;
            MessageBus.Instance.PublishMessage(new StoreConnectionStateMessage(false));
        }
    }
}
