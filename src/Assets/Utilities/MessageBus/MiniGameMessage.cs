/*
 * Empty system-event message without payload.
 */
namespace Assets.Utilities.MessageBus
{
    public class MiniGameMessage : Message
    {
        public MiniGameMessage()
            : base(MessageType.SystemEvent)
        {
        }
    }
}
