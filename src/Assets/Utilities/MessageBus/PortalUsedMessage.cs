/*
 * Empty system event; only the type is meaningful.
 */
namespace Assets.Utilities.MessageBus
{
    public class PortalUsedMessage : Message
    {
        public PortalUsedMessage()
            : base(MessageType.SystemEvent)
        {
        }
    }
}
