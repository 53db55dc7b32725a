/*
 * Abstract base that fixes each message's category: subclasses pass a MessageType to the
 * constructor, and Type cannot change afterwards.
 */
namespace Assets.Utilities.MessageBus
{
    public abstract class Message
    {
        public Message(MessageType type)
        {
            Type = type;
        }

        public enum MessageType
        {
            SystemEvent,
            NpcEvent,
            PlayerEvent
        }

        public MessageType Type { get; private set; }
    }
}
