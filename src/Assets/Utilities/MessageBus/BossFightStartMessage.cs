/*
 * Data-free NpcEvent signal; subscribers act on its type alone.
 */
namespace Assets.Utilities.MessageBus
{
    public class BossFightStartMessage : Message
    {
        public BossFightStartMessage()
            : base(MessageType.NpcEvent)
        {
            // NOP
        }
    }
}
