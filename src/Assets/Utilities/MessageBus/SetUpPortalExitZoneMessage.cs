/*
 * Empty system event; its type carries the signal.
 */
namespace Assets.Utilities.MessageBus
{
    public class SetUpPortalExitZoneMessage : Message
    {
        public SetUpPortalExitZoneMessage()
            : base(MessageType.SystemEvent)
        {
        }
    }
}
