/*
 * System event carrying one read-only flag, StartPause, fixed at construction.
 */
namespace Assets.Utilities.MessageBus
{
    public class PauseMessage : Message
    {
        public PauseMessage(bool startPause)
            : base(MessageType.SystemEvent)
        {
            StartPause = startPause;
        }

        public bool StartPause { get; private set; }
    }
}
