/*
 * Connection-state subtype reporting IsOnline through the shared base.
 */
namespace Assets.Utilities.MessageBus
{
    public class StoreConnectionStateMessage : ConnectionStateMessage
    {
        public StoreConnectionStateMessage(bool isOnline)
            : base(isOnline)
        {
        }
    }
}
