/*
 * Empty PlayerEvent message; its type alone carries meaning.
 */
namespace Assets.Utilities.MessageBus
{
    public class PlayerGrowMessage : Message
    {
        public PlayerGrowMessage()
            : base(MessageType.PlayerEvent)
        {
        }
    }
}
