/*
 * Data-free PlayerEvent notification, identified by type only.
 */
namespace Assets.Utilities.MessageBus
{
    public class PlayerShrinkMessage : Message
    {
        public PlayerShrinkMessage()
            : base(MessageType.PlayerEvent)
        {
        }
    }
}
