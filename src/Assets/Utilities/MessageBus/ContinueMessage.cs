/*
 * Carries WillContinue; the parameterless constructor chains to the bool overload with true, so
 * default construction means continue.
 */
namespace Assets.Utilities.MessageBus
{
    public class ContinueMessage : Message
    {
        public ContinueMessage() : this(true)
        {
        }

        public ContinueMessage(bool willContinue)
            : base(MessageType.SystemEvent)
        {
            WillContinue = willContinue;
        }

        public bool WillContinue { get; private set; }
    }
}
