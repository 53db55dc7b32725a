/*
 * NpcEvent message reporting an NPC's death with its GameObject, its EnemyBase object and whether
 * the death earns points. WorthPoints lets a sender post a death that grants no score.
 */
using UnityEngine;
using GarnoLin.Infinity.InGame.Enemy;

namespace Assets.Utilities.MessageBus
{
    public class NpcDeathMessage : Message
    {
        public NpcDeathMessage(GameObject entity, EnemyBase npc, bool gainPoints)
            : base(MessageType.NpcEvent)
        {
            WorthPoints = gainPoints;
            Npc = npc;
            Entity = entity;
        }

        public EnemyBase Npc { get; private set; }

        public bool WorthPoints { get; private set; }

        public GameObject Entity { get; private set; }
    }
}
