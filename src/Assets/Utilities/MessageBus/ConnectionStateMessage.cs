/*
 * System-event base holding one online flag, reused by the attempt-result, test-result and store
 * connection messages.
 */
namespace Assets.Utilities.MessageBus
{
    public class ConnectionStateMessage : Message
    {
        public ConnectionStateMessage(bool isOnline)
			: base(MessageType.SystemEvent)
        {
			IsOnline = isOnline;
        }

        public bool IsOnline { get; private set; }
    }
}
