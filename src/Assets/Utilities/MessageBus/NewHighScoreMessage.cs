/*
 * Payload-free system event; its type carries the meaning.
 */
namespace Assets.Utilities.MessageBus
{
    public class NewHighScoreMessage : Message
    {
        public NewHighScoreMessage()
            : base(MessageType.SystemEvent)
        {
            // NOP
        }
    }
}
