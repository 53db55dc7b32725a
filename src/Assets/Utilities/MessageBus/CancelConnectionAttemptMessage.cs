/*
 * Payload-free system event; its type is the whole message.
 */
namespace Assets.Utilities.MessageBus
{
    public class CancelConnectionAttemptMessage : Message
    {
        public CancelConnectionAttemptMessage()
            : base(MessageType.SystemEvent)
        {
        }
    }
}
