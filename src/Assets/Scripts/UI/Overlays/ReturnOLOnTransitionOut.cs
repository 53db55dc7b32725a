using Assets.Utilities.MessageBus;
using System;
using UnityEngine;

namespace Assets.Scripts.UI.Overlays
{
    [RequireComponent(typeof(OverlayBase))]
    public class ReturnOLOnTransitionOut : MonoBehaviour
    {
        private OverlayType target;
        private OverlayBase overlay;

        private void Start()
        {
            overlay = GetComponent<OverlayBase>();
            target = overlay.TypeOfOverlay;
            Utilities.MessageBus.MessageBus.Instance.AddReceiver(Utilities.MessageBus.Message.MessageType.SystemEvent, ProcessSystemEvents);
        }

        void OnDestroy()
        {
            Utilities.MessageBus.MessageBus.Instance.RemoveReceiver(Utilities.MessageBus.Message.MessageType.SystemEvent, ProcessSystemEvents);
        }

        private void ProcessSystemEvents(Message msg)
        {
            if (msg is TransitionOutDoneMessage)
            {
                OverlayType type = (msg as TransitionOutDoneMessage).Type;
                if (type == target)
                    overlay.Return();
            }
        }
    }
}
