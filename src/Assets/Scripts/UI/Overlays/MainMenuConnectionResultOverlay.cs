/*
 * Shows the pass or fail result of a connection attempt for a fixed time, then exits on its own.
 * SetResult chooses which of two child objects is visible. Once a TransitionInDoneMessage of type
 * ConnectionResult arrives, a coroutine waits displayTime seconds and calls TransitionOut. The bus
 * subscription lives from Start to OnDestroy.
 */
namespace Assets.Scripts.UI.Overlays
{
    using Assets.Utilities.MessageBus;
    using System.Collections;
    using UnityEngine;

    /// <summary>
    /// The result of a connection attempt (pass fail).
    /// </summary>
    public class MainMenuConnectionResultOverlay : OverlayBase
    {
        #region Fields
        private const string EntranceClip = "MainMenu_GeneralConnectOL_Entrance";
        private const string ExitClip = "MainMenu_GeneralConnectOL_Exit";

        [SerializeField]
        private GameObject pass;

        [SerializeField]
        private GameObject fail;

        /// <summary>
        /// Seconds to keep the result up after the entrance finishes. WaitForSeconds uses scaled
        /// time, so a changed Time.timeScale stretches or shrinks this.
        /// </summary>
        [SerializeField]
        private float displayTime = 1.0f;
        #endregion

        #region Properties
        protected override string EntranceClipName
        {
            get { return MainMenuConnectionResultOverlay.EntranceClip; }
        }

        protected override string ExitClipName
        {
            get { return MainMenuConnectionResultOverlay.ExitClip; }
        }
        #endregion

        #region Unity Methods
        protected override void Awake()
        {
            base.Awake();
            this.TypeOfOverlay = OverlayType.ConnectionResult;
        }

        private void Start()
        {
            MessageBus.Instance.AddReceiver(Message.MessageType.SystemEvent, this.ProcessSystemMessages);
        }

        private void OnDestroy()
        {
            MessageBus.Instance.RemoveReceiver(Message.MessageType.SystemEvent, this.ProcessSystemMessages);
        }
        #endregion

        #region Event Processing
        private void ProcessSystemMessages(Message msg)
        {
            if (msg is TransitionInDoneMessage)
            {
                OverlayType type = (msg as TransitionInDoneMessage).Type;
                // The check is by overlay type, not sender, so any ConnectionResult overlay
                // finishing its entrance starts this countdown.
                if (type == OverlayType.ConnectionResult)
                {
                    StartCoroutine(this.WaitAndExit());
                }
            }
        }
        #endregion

        #region Coroutines
        private IEnumerator WaitAndExit()
        {
            yield return new WaitForSeconds(displayTime);
            TransitionOut();
        }
        #endregion

        #region Public Methods
        public void SetResult(bool success)
        {
            // Both objects are set on every call, so exactly one shows: true turns pass on and
            // fail off, and false does the reverse.
            pass.SetActive(success);
            fail.SetActive(!success);
        }
        #endregion
    }
}
