/*
 * NpcEvent message bundling a boss GameObject with its point value, both read-only once the
 * constructor sets them.
 */
using UnityEngine;

namespace Assets.Utilities.MessageBus
{
    public class BossDeathMessage : Message
    {
        public BossDeathMessage(GameObject entity, int points)
            : base(MessageType.NpcEvent)
        {
            Entity = entity;
            Points = points;
        }

        public int Points { get; private set; }
        public GameObject Entity { get; private set; }
    }
}
