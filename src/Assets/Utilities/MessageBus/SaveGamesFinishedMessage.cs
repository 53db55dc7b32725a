/*
 * System event reporting IsSuccess; the parameterless constructor chains with true, so a default
 * message reports success.
 */
namespace Assets.Utilities.MessageBus
{
    public class SaveGamesFinishedMessage : Message
    {
        public SaveGamesFinishedMessage() : this(true)
        {
        }

        public SaveGamesFinishedMessage(bool success)
            : base(MessageType.SystemEvent)
        {
            IsSuccess = success;
        }

        public bool IsSuccess { get; private set; }
    }
}
