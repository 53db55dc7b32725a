/*
 * System event carrying an integer coin amount in the read-only Coins property.
 */
namespace Assets.Utilities.MessageBus
{
    public class RatingRewardAcceptedMessage : Message
    {
        public RatingRewardAcceptedMessage(int coins) : base(MessageType.SystemEvent)
        {
            Coins = coins;
        }

        public int Coins { get; private set; }
    }
}
