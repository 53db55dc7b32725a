/*
 * NpcEvent message pairing a Vector3 position with an integer point value, both read-only after
 * construction.
 */
using UnityEngine;

namespace Assets.Utilities.MessageBus
{
    public class EnemyPointsMessage : Message
    {
        public EnemyPointsMessage(Vector3 position, int points)
            : base(MessageType.NpcEvent)
        {
            Position = position;
            Points = points;
        }

        public Vector3 Position { get; private set; }

        public int Points { get; private set; }
    }
}
