/*
 * System event with one read-only Show flag, set at construction.
 */
namespace Assets.Utilities.MessageBus
{
    public class QuestMenuMessage : Message
    {
        public QuestMenuMessage(bool shouldShow)
            : base(MessageType.SystemEvent)
        {
            Show = shouldShow;
        }

        public bool Show { get; private set; }
    }
}
