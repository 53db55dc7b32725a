/*
 * System-event message with no data of its own.
 */
namespace Assets.Utilities.MessageBus
{
    public class CancelLoadSavesMessage : Message
    {
        public CancelLoadSavesMessage()
            : base(MessageType.SystemEvent)
        {
        }
    }
}
