/*
 * Payload-free system event, recognized by its type alone.
 */
namespace Assets.Utilities.MessageBus
{
    public class MainMenuAssembledMessage : Message
    {
        public MainMenuAssembledMessage()
            : base(MessageType.SystemEvent)
        {
        }
    }
}
