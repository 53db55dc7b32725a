/*
 * Empty system-event message with no fields.
 */
namespace Assets.Utilities.MessageBus
{
    public class StartBackAttackTrackingMessage : Message
    {
        public StartBackAttackTrackingMessage()
            : base(MessageType.SystemEvent)
        {
        }
    }
}
