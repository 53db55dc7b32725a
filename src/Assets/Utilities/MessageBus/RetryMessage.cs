/*
 * Data-free system event, identified by its type.
 */
namespace Assets.Utilities.MessageBus
{
    public class RetryMessage : Message
    {
        public RetryMessage()
            : base(MessageType.SystemEvent)
        {
        }
    }
}
