/*
 * System event with one read-only flag, ShouldPlay, set at construction.
 */
namespace Assets.Utilities.MessageBus
{
    public class CountingSoundMessage : Message
    {
        public CountingSoundMessage(bool shouldPlay)
            : base(MessageType.SystemEvent)
        {
            ShouldPlay = shouldPlay;
        }

        public bool ShouldPlay { get; private set; }
    }
}
