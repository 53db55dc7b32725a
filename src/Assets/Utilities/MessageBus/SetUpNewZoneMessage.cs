/*
 * Payload-free system-event message with no fields.
 */
namespace Assets.Utilities.MessageBus
{
    public class SetUpNewZoneMessage : Message
    {
        public SetUpNewZoneMessage()
            : base(MessageType.SystemEvent)
        {
        }
    }
}
