/*
 * Summons the return overlay when a ShowFinalBossDieOverlayMessage arrives, and has it leave after
 * playOutTime seconds. Awake registers the overlay prefab with GameObjectManager and subscribes to
 * system events; OnDestroy undoes both.
 */
namespace Assets.Scripts.UI.Overlays
{
    using GarnoLin.Infinity.InGame.Utilities;
    using Assets.Utilities.MessageBus;
    using UnityEngine;

    public class ReturnOverlayController : PooledChoreographer
    {
        #region Fields
        [SerializeField]
        private OverlayInformation returnOverlay;

        [SerializeField]
        private float playOutTime = 5f;
        #endregion

        #region Unity Methods
        protected void Awake()
        {
            GameObjectManager.Instance.Register(returnOverlay.OverlayPrefab.gameObject, 1, 1);
            MessageBus.Instance.AddReceiver(Message.MessageType.SystemEvent, ProcessSystemEvents);
        }

        private void OnDestroy()
        {
            GameObjectManager.Instance.UnRegister(returnOverlay.OverlayPrefab.gameObject);
            MessageBus.Instance.RemoveReceiver(Message.MessageType.SystemEvent, ProcessSystemEvents);
        }
        #endregion

        #region Private Methods
        private void ProcessSystemEvents(Message msg)
        {
            if (msg is ShowFinalBossDieOverlayMessage)
            {
                GameObject overlay = SummonOverlayHelper(returnOverlay);
                ReturnOverlay script = overlay.GetComponent<ReturnOverlay>();
                // The coroutine runs on this controller, not on the overlay, so the overlay's own
                // StopAllCoroutines does not cancel it. Deactivating or destroying the controller
                // does cancel it.
                StartCoroutine(script.WaitAndTransitionOut(playOutTime));
            }
        }
        #endregion
    }
}
