/*
 * Data-free system event, separate from the result-carrying connection messages.
 */
namespace Assets.Utilities.MessageBus
{
    public class ConnectionAttemptFinishedMessage : Message
    {
        public ConnectionAttemptFinishedMessage() : base(MessageType.SystemEvent)
        {
        }
    }
}
