/*
 * PlayerEvent message with one read-only IsFinished flag, set in the constructor.
 */
namespace Assets.Utilities.MessageBus
{
    public class WaitForBombMessage : Message
    {
        public WaitForBombMessage(bool isFinished)
            : base(MessageType.PlayerEvent)
        {
            IsFinished = isFinished;
        }

        public bool IsFinished { get; private set; }
    }
}
