/*
 * Hides its own GameObject when a continue-after-death system message arrives, listening from
 * Start until OnDestroy.
 */
using Assets.Utilities.MessageBus;
using UnityEngine;

namespace Assets.InGame.Scripts.game
{
    public class ContinueAfterDeathMessageListener : MonoBehaviour
    {
        public void Start()
        {
            MessageBus.Instance.AddReceiver(
                Message.MessageType.SystemEvent,
                this.SystemMessageProcessor);
        }

        public void OnDestroy()
        {
            MessageBus.Instance.RemoveReceiver(
                Message.MessageType.SystemEvent,
                this.SystemMessageProcessor);
        }

        private void SystemMessageProcessor(Message message)
        {
            // this != null uses Unity's overloaded comparison, so a destroyed component whose
            // receiver was still registered does nothing here.
            if ((message is ContinueAfterDeathMessage) && (this != null) && (this.gameObject != null))
            {
                this.gameObject.SetActive(false);
            }
        }
    }
}
