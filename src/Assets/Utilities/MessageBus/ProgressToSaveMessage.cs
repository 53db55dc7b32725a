/*
 * Payload-free system-event message with no fields.
 */
namespace Assets.Utilities.MessageBus
{
    public class ProgressToSaveMessage : Message
    {
        public ProgressToSaveMessage()
            : base(MessageType.SystemEvent)
        {
        }
    }
}
