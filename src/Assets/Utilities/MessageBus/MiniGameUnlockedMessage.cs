/*
 * Data-free system event, recognized by type only.
 */
namespace Assets.Utilities.MessageBus
{
    public class MiniGameUnlockedMessage : Message
    {
        public MiniGameUnlockedMessage()
            : base(MessageType.SystemEvent)
        {
        }
    }
}
