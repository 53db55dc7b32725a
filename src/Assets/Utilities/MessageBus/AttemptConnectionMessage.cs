/*
 * Carries one flag, ShouldAttempt, which the parameterless constructor sets to true by chaining to
 * the bool overload.
 */
namespace Assets.Utilities.MessageBus
{
    public class AttemptConnectionMessage : Message
    {
        public AttemptConnectionMessage() : this(true)
        {
        }

        public AttemptConnectionMessage(bool shouldAttempt)
            : base(MessageType.SystemEvent)
        {
            ShouldAttempt = shouldAttempt;
        }

        public bool ShouldAttempt { get; private set; }
    }
}
