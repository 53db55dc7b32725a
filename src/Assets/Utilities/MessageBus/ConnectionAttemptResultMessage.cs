/*
 * ConnectionStateMessage subtype whose success flag is read back as IsOnline.
 */
namespace Assets.Utilities.MessageBus
{
    public class ConnectionAttemptResultMessage : ConnectionStateMessage
    {
        public ConnectionAttemptResultMessage(bool success)
            : base(success)
        {
        }
    }
}
