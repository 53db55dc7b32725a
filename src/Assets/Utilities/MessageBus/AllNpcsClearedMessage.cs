/*
 * Signal with no data, categorized as a system event rather than NpcEvent.
 */
namespace Assets.Utilities.MessageBus
{
    public class AllNpcsClearedMessage : Message
    {
        public AllNpcsClearedMessage()
            : base(MessageType.SystemEvent)
        {
            // NOP
        }
    }
}
