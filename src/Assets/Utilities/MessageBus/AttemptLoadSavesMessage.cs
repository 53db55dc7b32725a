/*
 * Data-free system-event message; its type alone is the signal.
 */
namespace Assets.Utilities.MessageBus
{
    public class AttemptLoadSavesMessage : Message
    {
        public AttemptLoadSavesMessage()
            : base(MessageType.SystemEvent)
        {
        }
    }
}
