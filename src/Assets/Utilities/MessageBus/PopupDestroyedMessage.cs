/*
 * System event carrying a RewardType and an integer quantity. Its Type property hides
 * Message.Type, so reading Type through a Message reference yields the category instead.
 */
using Assets.Scripts.Rewards;

namespace Assets.Utilities.MessageBus
{
    public class PopupDestroyedMessage : Message
    {
        public PopupDestroyedMessage(RewardType type, int count)
            : base(MessageType.SystemEvent)
        {
            Type = type;
            Quantity = count;
        }

        public RewardType Type { get; private set; }

        public int Quantity { get; private set; }

    }
}
