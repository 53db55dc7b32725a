/*
 * System event pairing a PlayerToken with a BossToken, both held in read-only properties after
 * construction.
 */
using Assets.Scripts.Game;

namespace Assets.Utilities.MessageBus
{
    public class ShowBossComicMessage : Message
    {
        public ShowBossComicMessage(PlayerToken player, BossToken boss)
            : base(MessageType.SystemEvent)
        {
            Player = player;
            Boss = boss;
        }

        public PlayerToken Player { get; private set; }
        public BossToken Boss { get; private set; }
    }
}
