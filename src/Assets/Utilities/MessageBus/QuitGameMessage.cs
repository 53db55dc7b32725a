/*
 * Data-free system-event message with no fields.
 */
namespace Assets.Utilities.MessageBus
{
    public class QuitGameMessage : Message
    {
        public QuitGameMessage()
            : base(MessageType.SystemEvent)
        {
        }
    }
}
