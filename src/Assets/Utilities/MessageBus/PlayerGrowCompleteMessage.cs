/*
 * Data-free SystemEvent, unlike PlayerGrowMessage, which is a PlayerEvent.
 */
namespace Assets.Utilities.MessageBus
{
    public class PlayerGrowCompleteMessage : Message
    {
        public PlayerGrowCompleteMessage()
            : base(MessageType.SystemEvent)
        {
        }
    }
}
