/*
 * NpcEvent message naming a GameObject to dispose, plus an NpcType. The type is nullable, so
 * receivers must handle a message that carries no type.
 */
using UnityEngine;

using GarnoLin.Infinity.InGame.Enemy;

namespace Assets.Utilities.MessageBus
{
    public class NpcDisposeMessage : Message
    {
        public NpcDisposeMessage(GameObject entity, NpcType? npcType)
            : base(MessageType.NpcEvent)
        {
            NpcType = npcType;
            Entity = entity;
        }

        public NpcType? NpcType { get; private set; }

        public GameObject Entity { get; private set; }
    }
}
