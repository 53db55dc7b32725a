/*
 * Payload-free system event; its type is the signal.
 */
namespace Assets.Utilities.MessageBus
{
    public class RatingSuccessfulMessage : Message
    {
        public RatingSuccessfulMessage() : base(MessageType.SystemEvent)
        {
        }
    }
}
