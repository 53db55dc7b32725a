/*
 * Empty NpcEvent message; receivers act on its type alone.
 */
namespace Assets.Utilities.MessageBus
{
    public class DisableNpcSpawnMessage : Message
    {
        public DisableNpcSpawnMessage()
            : base(MessageType.NpcEvent)
        {
        }
    }
}
