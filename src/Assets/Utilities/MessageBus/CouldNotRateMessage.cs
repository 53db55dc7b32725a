/*
 * Empty system-event notification with no fields.
 */
namespace Assets.Utilities.MessageBus
{
    public class CouldNotRateMessage : Message
    {
        public CouldNotRateMessage() : base(MessageType.SystemEvent)
        {
        }
    }
}
