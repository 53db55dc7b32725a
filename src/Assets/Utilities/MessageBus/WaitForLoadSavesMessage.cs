/*
 * Data-free system-event message, meaningful by its type alone.
 */
namespace Assets.Utilities.MessageBus
{
    public class WaitForLoadSavesMessage : Message
    {
        public WaitForLoadSavesMessage()
            : base(MessageType.SystemEvent)
        {
        }
    }
}
