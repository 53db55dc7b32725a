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
            Projectiles = 0,
            Enemy = 1,
            Path = 2,
            Player = 3,
            Coin = 4,
            PowerUp = 5
        }
    }
}
