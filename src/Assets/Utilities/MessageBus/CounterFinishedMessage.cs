/*
 * Payload-free system event identified purely by its type.
 */
namespace Assets.Utilities.MessageBus
{
    public class CounterFinishedMessage : Message
    {
        public CounterFinishedMessage()
            : base(MessageType.SystemEvent)
        {
        }
    }
}
