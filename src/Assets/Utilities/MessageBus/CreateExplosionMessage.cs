/*
 * System event describing an explosion by position, Explosion.Source, damage and size. The
 * constructor's radius argument is stored as Scale, so receivers read the radius under that name.
 */
using UnityEngine;

using static Assets.Scripts.Game.Explosion;

namespace Assets.Utilities.MessageBus
{
    public class CreateExplosionMessage : Message
    {
        public CreateExplosionMessage(Vector3 position, Source source, float radius, float damage)
            : base(MessageType.SystemEvent)
        {
            ExplosionSource = source;
            Position = position;
            Scale = radius;
            Damage = damage;
        }

        public float Damage { get; private set; }

        public Source ExplosionSource { get; private set; }

        public Vector3 Position { get; private set; }

        public float Scale { get; private set; }
    }
}
