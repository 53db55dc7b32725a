/*
 * Message with an on/off flag and an OverlayType target, both fixed at construction and tagged
 * MessageType.SystemEvent.
 */
using Assets.Scripts.UI.Overlays;

namespace Assets.Utilities.MessageBus
{
    public class ColliderEnableMessage : Message
    {
        /// <summary>
        /// The one-argument form sets Target to OverlayType.Unspecified.
        /// </summary>
        public ColliderEnableMessage(bool turnOn)
            : this(turnOn, OverlayType.Unspecified)
        { }

        public ColliderEnableMessage(bool turnOn, OverlayType type)
            : base(MessageType.SystemEvent)
        {
            TurnOn = turnOn;
            Target = type;
        }

        public bool TurnOn { get; private set; }

        public OverlayType Target { get; private set; }
    }
}
