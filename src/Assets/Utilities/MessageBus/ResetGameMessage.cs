/*
 * Empty system event that, unlike GameResetMessage, carries no system flags.
 */
namespace Assets.Utilities.MessageBus
{
    public class ResetGameMessage : Message
    {
        public ResetGameMessage()
            : base(MessageType.SystemEvent)
        {
        }
    }
}
