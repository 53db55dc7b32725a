/*
 * Empty system event; receivers react to its type.
 */
namespace Assets.Utilities.MessageBus
{
    public class QuestExpiredMessage : Message
    {
        public QuestExpiredMessage()
            : base(MessageType.SystemEvent)
        {
            // NOP
        }
    }
}
