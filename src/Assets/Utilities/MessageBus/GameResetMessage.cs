/*
 * System event whose Systems flags select what to reset. The values are powers of two, so Enemy |
 * Path gives 6 and one message can cover several systems.
 */
using System;

namespace Assets.Utilities.MessageBus
{
    public class GameResetMessage : Message
    {
        public GameResetMessage(Systems reset)
            : base(MessageType.SystemEvent)
        {
            SystemsToReset = reset;
        }

        public Systems SystemsToReset { get; private set; }

        [Flags]
        public enum Systems
        {
            Projectiles = 1,
            Enemy = 2,
            Path = 4,
            Player = 8,
            Coin = 16,
            PowerUp = 32
        }
    }
}
