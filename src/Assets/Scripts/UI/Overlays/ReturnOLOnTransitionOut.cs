/*
 * Calls Return on the OverlayBase on the same object once a TransitionOutDoneMessage names this
 * overlay's own type, and ignores done messages for every other type. The target type is read in
 * Start, after subclasses have set TypeOfOverlay in their Awake.
 */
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
            MessageBus.Instance.AddReceiver(Message.MessageType.SystemEvent, ProcessSystemEvents);
        }

        void OnDestroy()
        {
            MessageBus.Instance.RemoveReceiver(Message.MessageType.SystemEvent, ProcessSystemEvents);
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
