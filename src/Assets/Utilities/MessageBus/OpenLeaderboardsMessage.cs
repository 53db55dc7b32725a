/*
 * Empty system-event message; the type is the signal.
 */
namespace Assets.Utilities.MessageBus
{
    public class OpenLeaderboardsMessage : Message
    {
        public OpenLeaderboardsMessage()
            : base(MessageType.SystemEvent)
        {
        }
    }
}
