/*
 * Empty NpcEvent notification with no fields beyond its category.
 */
namespace Assets.Utilities.MessageBus
{
    public class BossSpawnSuccessMessage : Message
    {
        public BossSpawnSuccessMessage()
            : base(MessageType.NpcEvent)
        {
            // NOP
        }
    }
}
