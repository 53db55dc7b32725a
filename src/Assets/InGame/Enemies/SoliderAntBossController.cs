/*
 * Owns a single boss ant taken from the object pool and sitting at this controller's local origin,
 * and steers the controller itself. The target is a point verticalOffsetFromPlayer above the
 * player's y, with x taken from the path's centre line. UpdateMidPoint refreshes the target x
 * every 0.3 s while the boss lives, and FixedUpdate pulls the controller toward the target with a
 * spring that has a dead zone on each axis, but only while the entity reports active. Deaths are
 * not resolved here: EntityDeath publishes a BossDeathMessage on the message bus. Return hands the
 * entity back to the pool and announces the controller's disposal.
 */
using GarnoLin.Infinity.InGame.Enemy;
using GarnoLin.Infinity.InGame.Player;
using GarnoLin.Infinity.InGame.Utilities;
using System.Collections;
using UnityEngine;
using Assets.Utilities.MessageBus;
using GarnoLin.Infinity.InGame.Path;

namespace Assets.InGame.Enemies
{
    public class SoliderAntBossController : EnemyController
    {
        GameObject entity;
        SoldierAntBossEntity script;

        public float verticalOffsetFromPlayer = 10.0f;
        public float HorizontalSpringLength = .3f;
        public float HorizontalSpringStrength = .1f;
        public float VerticalSpringLength = .3f;
        public float VerticalSpringStrength = 5.0f;

        float targetXPosition;

        PathController path;
        protected PlayerController player;
		public override float DorvodorUnits
		{
			get
			{
                if (script != null)
                {
                    return script.CurrDorvodorUnits;
                }
                else
                {
                    // Before Spawn has created the entity, the value is read from the first
                    // template instead.
                    return Templates[0].gameObject.GetComponent<EnemyBase>().CurrDorvodorUnits;
                }
			}
		}

        public override void Start()
        {
            path = PathController.Instance;
            player = PlayerController.Instance;
        }

        public override void Return()
        {
            StopAllCoroutines();
            GameObjectManager.Instance.Return(entity);
            entity = null;
            PublishDisposeMessage(gameObject);
        }

        public override void Initiate()
        {
            base.Initiate();

			IsBoss = true;
            // Initiate can run before Start on a pooled controller, so it fetches the singletons
            // itself when they are still missing.
            if (!player)
            {
                player = PlayerController.Instance;
            }
            if (!path)
            {
                path = PathController.Instance;
            }
        }

        internal override void Spawn(Vector3 pos)
        {
            transform.position = pos;

            // An entity is created only when none is held; Return clears entity, so the next Spawn
            // after pooling creates a fresh one, while a repeated Spawn only moves the controller.
            if (entity == null)
            {
                GameObject template = Templates[0];
                entity = GameObjectManager.Instance.Get(template.GetComponent<DynamicEntityBase>().Id, transform);
                entity.GetComponent<EnemyBase>().Owner = this;
                entity.transform.localPosition = Vector3.zero;
                script = entity.GetComponent<SoldierAntBossEntity>();
                script.Initiate();
                // The coroutine is started by name, and the StopAllCoroutines calls in Return and
                // DoDeath end it.
                StartCoroutine("UpdateMidPoint");
            }
        }

        public void FixedUpdate()
        {
            if (script != null && script.IsActive)
            {
                SetPosition();
            }
        }

        internal IEnumerator UpdateMidPoint()
        {
            // The loop ends as soon as the boss reports it is no longer alive, which freezes
            // targetXPosition at its last value.
            while (script.IsAlive)
            {
                Vector3 pos = transform.position;
                pos.y = player.transform.position.y + verticalOffsetFromPlayer;
                // The centre line is sampled at the height the boss is heading to, not at its
                // current height.
                Vector3 mid = path.GetCenterLinePos(pos);
                targetXPosition = mid.x;
                yield return new WaitForSeconds(.3f);
            }
        }

        private void SetPosition()
        {
            // On each axis, the offset inside the spring length is ignored and the rest is scaled
            // by the strength. For example, with length 0.3 and strength 0.1, a boss 1.3 right of
            // its target keeps 1.0 of that and moves left at 0.1 units/s; the default vertical
            // strength of 5 makes the same offset close at 5 units/s.
            float distToTargetX = transform.position.x - targetXPosition;
            float distToTargetY = transform.position.y - (player.transform.position.y + verticalOffsetFromPlayer);

            if (distToTargetX > HorizontalSpringLength)
            {
                distToTargetX -= HorizontalSpringLength;
            }
            else if (distToTargetX < -HorizontalSpringLength)
            {
                distToTargetX += HorizontalSpringLength;
            }
            else
            {
                distToTargetX = 0;
            }

            if (distToTargetY > VerticalSpringLength)
            {
                distToTargetY -= VerticalSpringLength;
            }
            else if (distToTargetY < -VerticalSpringLength)
            {
                distToTargetY += VerticalSpringLength;
            }
            else
            {
                distToTargetY = 0;
            }

            float forceX = HorizontalSpringStrength * distToTargetX;
            float forceY = VerticalSpringStrength * distToTargetY;
            Vector3 pos = transform.position;
            // In FixedUpdate, Unity's Time.deltaTime returns the fixed timestep, so the pull is
            // applied per physics step.
            pos.y -= forceY * Time.deltaTime;
            pos.x -= forceX * Time.deltaTime;

            transform.position = pos;
        }

        public override void DoDeath()
        {
            // Stopping coroutines ends UpdateMidPoint before the death is reported.
            StopAllCoroutines();

            if (entity != null)
            {
                // This local script shadows the field and is read fresh from the entity.
                SoldierAntBossEntity script = entity.GetComponent<SoldierAntBossEntity>();

                if (script != null && script.IsAlive)
                {
                    EntityDeath(entity, false);
                }
            }
        }

		internal override void EntityDeath(GameObject entity, bool gainPoints)
		{
			// Instead of killing the entity here, this sends the owned entity together with the
			// worth of the entity passed in; gainPoints plays no part in the message.
			BossDeathMessage msg = new BossDeathMessage(
				this.entity,
				entity.GetComponent<EnemyBase>().CurrWorth);
			MessageBus.Instance.PublishMessage(msg);
		}
    }
}
