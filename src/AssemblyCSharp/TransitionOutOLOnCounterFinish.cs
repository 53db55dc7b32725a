/*
 * Makes the OverlayBase on the same object play its exit transition whenever a
 * CounterFinishedMessage arrives on the system-event bus. Awake caches that overlay, Start
 * subscribes the handler and OnDestroy removes it, so messages are only handled between Start and
 * destruction.
 */
namespace AssemblyCSharp
{
    using Assets.Scripts.UI.Overlays;
    using Assets.Utilities.MessageBus;
    using UnityEngine;

    [RequireComponent(typeof(OverlayBase))]
    public class TransitionOutOLOnCounterFinish : MonoBehaviour
    {
        private OverlayBase target;

        private void Awake()
        {
            this.target = this.GetComponent<OverlayBase>();
        }

        private void Start()
        {
            MessageBus.Instance.AddReceiver(Message.MessageType.SystemEvent, ProcessSystemEvents);
        }

        private void OnDestroy()
        {
            MessageBus.Instance.RemoveReceiver(Message.MessageType.SystemEvent, ProcessSystemEvents);
        }


        private void ProcessSystemEvents(Message msg)
        {
            if (msg is CounterFinishedMessage)
            {
                this.target.TransitionOut();
            }
        }
    }
}
