/*
 * System event carrying a QuestType and an integer token count, both read-only after the
 * constructor sets them.
 */
using Assets.Scripts.QuestSystem;

namespace Assets.Utilities.MessageBus
{
    public class QuestTokenMessage : Message
    {
        public QuestTokenMessage(QuestType type, int tokens)
            : base(MessageType.SystemEvent)
        {
            TypeOfQuest = type;
            Tokens = tokens;
        }

        public QuestType TypeOfQuest { get; private set; }
        public int Tokens { get; private set; }
    }
}
