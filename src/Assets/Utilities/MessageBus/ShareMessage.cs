/*
 * System event carrying one read-only Open flag, set at construction.
 */
namespace Assets.Utilities.MessageBus
{
    public class ShareMessage : Message
    {
        public ShareMessage(bool open)
            : base(MessageType.SystemEvent)
        {
            Open = open;
        }

        public bool Open { get;private set; }
    }
}
