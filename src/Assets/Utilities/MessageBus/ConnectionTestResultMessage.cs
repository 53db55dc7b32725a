/*
 * Connection-state subtype; the test outcome is read as IsOnline.
 */
namespace Assets.Utilities.MessageBus
{
    public class ConnectionTestResultMessage : ConnectionStateMessage
    {
        public ConnectionTestResultMessage(bool success)
            : base(success)
        {
        }
    }
}
