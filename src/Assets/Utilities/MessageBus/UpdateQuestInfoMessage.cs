/*
 * Empty system event, signaled by its type alone.
 */
namespace Assets.Utilities.MessageBus
{
    public class UpdateQuestInfoMessage : Message
    {
        public UpdateQuestInfoMessage()
            : base(MessageType.SystemEvent)
        {
            // NOP
        }
    }
}
