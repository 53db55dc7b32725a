/*
 * Data-free system event; only its type matters.
 */
namespace Assets.Utilities.MessageBus
{
    public class GoToCreditsMessage : Message
    {
        public GoToCreditsMessage()
            : base(MessageType.SystemEvent)
        {
        }
    }
}
