/*
 * Empty system-event message with no payload.
 */
namespace Assets.Utilities.MessageBus
{
    public class GoToStoreMessage : Message
    {
        public GoToStoreMessage()
            : base(MessageType.SystemEvent)
        {
        }
    }
}
