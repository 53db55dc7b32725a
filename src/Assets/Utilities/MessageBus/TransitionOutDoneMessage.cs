/*
 * System event naming an OverlayType plus an optional sender GameObject, which stays null when
 * omitted. Its Type property hides the inherited Message.Type category.
 */
using UnityEngine;

using Assets.Scripts.UI.Overlays;

namespace Assets.Utilities.MessageBus
{
    public class TransitionOutDoneMessage : Message
    {
        public TransitionOutDoneMessage(OverlayType type, GameObject sender = null)
			: base(MessageType.SystemEvent)
        {
            Type = type;
            Sender = sender;
        }

        public OverlayType Type { get; private set; }
        public GameObject Sender { get; private set; }
    }
}
