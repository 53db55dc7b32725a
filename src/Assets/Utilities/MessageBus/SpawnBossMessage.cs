/*
 * NpcEvent message carrying the boss GameObject in a read-only Boss property.
 */
using UnityEngine;

namespace Assets.Utilities.MessageBus
{
    public class SpawnBossMessage : Message
    {
        public SpawnBossMessage(GameObject boss)
            : base(MessageType.NpcEvent)
        {
            Boss = boss;
        }

        public GameObject Boss { get; private set; }
    }
}
