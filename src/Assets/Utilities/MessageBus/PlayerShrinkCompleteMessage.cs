/*
 * Payload-free system event, categorized apart from the PlayerEvent shrink message.
 */
namespace Assets.Utilities.MessageBus
{
    public class PlayerShrinkCompleteMessage : Message
    {
        public PlayerShrinkCompleteMessage()
            : base(MessageType.SystemEvent)
        {
        }
    }
}
