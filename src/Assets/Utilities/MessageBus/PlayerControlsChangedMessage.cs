/*
 * Data-free message tagged PlayerEvent rather than SystemEvent.
 */
namespace Assets.Utilities.MessageBus
{
    public class PlayerControlsChangedMessage : Message
    {
        public PlayerControlsChangedMessage()
            : base(MessageType.PlayerEvent)
        {
        }
    }
}
