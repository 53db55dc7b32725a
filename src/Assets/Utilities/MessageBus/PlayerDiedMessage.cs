/*
 * Empty PlayerEvent notification carrying no fields.
 */
namespace Assets.Utilities.MessageBus
{
    public class PlayerDiedMessage : Message
    {
        public PlayerDiedMessage()
            : base(MessageType.PlayerEvent)
        {
        }
    }
}
