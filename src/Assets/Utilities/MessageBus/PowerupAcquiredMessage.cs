/*
 * PlayerEvent message handing over the acquired power-up as a GameObject in PowerUp.
 */
using UnityEngine;

namespace Assets.Utilities.MessageBus
{
    public class PowerupAcquiredMessage : Message
    {
        public PowerupAcquiredMessage(GameObject powerup)
            : base(MessageType.PlayerEvent)
        {
            PowerUp = powerup;
        }

        public GameObject PowerUp { get; private set; }
    }
}
