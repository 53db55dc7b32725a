/*
 * Payload-free system-event message with no fields.
 */
namespace Assets.Utilities.MessageBus
{
    public class UpdateScoreMessage : Message
    {
        public UpdateScoreMessage()
            : base(MessageType.SystemEvent)
        {
        }
    }
}
