/*
 * Payload-free system event, distinguished by its type alone.
 */
namespace Assets.Utilities.MessageBus
{
    public class IncrementMiniGameDataMessage : Message
    {
        public IncrementMiniGameDataMessage()
            : base(MessageType.SystemEvent)
        {
			// NOP
        }
    }
}
