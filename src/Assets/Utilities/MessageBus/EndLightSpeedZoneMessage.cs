/*
 * Payload-free system event; its type is the whole signal.
 */
namespace Assets.Utilities.MessageBus
{
    public class EndLightSpeedZoneMessage : Message
    {
        public EndLightSpeedZoneMessage()
            : base(MessageType.SystemEvent)
        {
        }
    }
}
