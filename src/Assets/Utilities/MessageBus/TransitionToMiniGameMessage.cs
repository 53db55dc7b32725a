/*
 * Data-free system event; its type carries the meaning.
 */
namespace Assets.Utilities.MessageBus
{
    public class TransitionToMiniGameMessage : Message
    {
        public TransitionToMiniGameMessage()
            : base(MessageType.SystemEvent)
        {
			// NOP
        }
    }
}
