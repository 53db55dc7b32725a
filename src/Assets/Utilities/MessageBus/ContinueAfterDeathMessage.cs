/*
 * Data-free system event; only its type carries meaning.
 */
namespace Assets.Utilities.MessageBus
{
    public class ContinueAfterDeathMessage : Message
    {
        public ContinueAfterDeathMessage()
            : base(MessageType.SystemEvent)
        {
        }
    }
}
