/*
 * Drives one boss entity taken from GameObjectManager. Spawn fetches the entity from the first
 * template and places it at the controller's origin. It then starts a coroutine that, every 0.3
 * seconds, samples the path centre line at VerticalOffsetFromPlayer above the player and stores
 * its x as targetXPosition. While the entity's script reports EnemySetActive, FixedUpdate moves
 * the controller toward that x and that height through a dead-zone spring. Return and DoDeath stop
 * the coroutine, and Return hands the entity back and publishes the dispose message.
 */
using GarnoLin.Infinity.InGame.Enemy;
using GarnoLin.Infinity.InGame.Path;
using GarnoLin.Infinity.InGame.Player;
using GarnoLin.Infinity.InGame.Utilities;
using UnityEngine;
using System.Collections;
using Assets.Utilities.MessageBus;

namespace Assets.InGame.Enemies
{
    public class KingGooSController : EnemyController
    {
        private GameObject entity;
        private KingGoo script;
        /// <summary>
        /// Written only by UpdateMidPoint and read on every physics step by SetPosition, so the
        /// horizontal target can be up to 0.3 seconds old.
        /// </summary>
        private float targetXPosition;
        public float VerticalOffsetFromPlayer = 10;
        /// <summary>
        /// Half-width of the horizontal dead zone: while the offset from targetXPosition stays
        /// within plus or minus this value, SetPosition produces no horizontal motion.
        /// </summary>
        public float HorizontalSpringLength = 0.3f;
        public float HorizontalSpringStrength = 0.1f;
        public float VerticalSpringLength = 0.3f;
        public float VerticalSpringStrength = 5;
        private PathController path;
        protected PlayerController player;

        public override float DorvodorUnits
        {
            get
            {
                // Before Spawn, script is null, so the value comes from the first template's
                // EnemyBase. After Spawn it comes from the live entity.
                return script != null
                    ? script.CurrDorvodorUnits
                    : Templates[0].gameObject.GetComponent<EnemyBase>().CurrDorvodorUnits;
            }
        }

        public override void Start()
        {
            path = PathController.Instance;
            player = PlayerController.Instance;
        }

        public override void Return()
        {
            // Stopping coroutines ends UpdateMidPoint, whose loop otherwise only ends when
            // script.IsAlive turns false. Clearing entity lets the next Spawn fetch a fresh one.
            StopAllCoroutines();
            GameObjectManager.Instance.Return(entity);
            entity = null;
            PublishDisposeMessage(gameObject);
        }

        public override void Initiate()
        {
            base.Initiate();
            IsBoss = true;
            // Unity's implicit bool also treats destroyed components as missing. Initiate may run
            // before Start has cached these singletons, so they are fetched here when absent.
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
            // A repeat Spawn while an entity is held only moves the controller.
            if (entity == null)
            {
                var template = Templates[0];
                entity = GameObjectManager.Instance.Get(template.GetComponent<DynamicEntityBase>().Id, transform);
                entity.GetComponent<EnemyBase>().Owner = this;
                entity.transform.localPosition = Vector3.zero;
                script = entity.GetComponent<KingGoo>();
                // The entity is initiated before the coroutine starts because UpdateMidPoint reads
                // script.IsAlive on its first iteration.
                script.Initiate();

                StartCoroutine("UpdateMidPoint");
            }
        }

        public void FixedUpdate()
        {
            if (script != null)
            {
                if (script.EnemySetActive)
                {
                    SetPosition();
                }
            }
        }

        internal virtual IEnumerator UpdateMidPoint()
        {
            // The lookup point's y is replaced by the height the boss is heading for, so the
            // centre line is sampled there rather than at its current height.
            while(script.IsAlive)
            {
                var pos = transform.position;
                pos.y = player.transform.position.y + VerticalOffsetFromPlayer;
                var mid = path.GetCenterLinePos(pos);
                targetXPosition = mid.x;
                yield return new WaitForSeconds(0.3f);
            }
        }

        protected virtual void SetPosition()
        {
            // Example: at x 2 with target 0 and spring length 0.3, the difference 2 becomes 1.7.
            // With strength 0.1, the boss then moves 0.17 units per second toward 0.
            float horizontalDiff = transform.position.x - targetXPosition;
            float verticalDiff = transform.position.y - (player.transform.position.y + VerticalOffsetFromPlayer);

            // Subtracting the spring length makes the pull start from zero at the edge of the dead
            // zone, so motion does not jump as the boss leaves it.
            if (horizontalDiff > HorizontalSpringLength)
            {
                horizontalDiff -= HorizontalSpringLength;
            }
            else if (horizontalDiff < -HorizontalSpringLength)
            {
                horizontalDiff += HorizontalSpringLength;
            }
            else
            {
                horizontalDiff = 0;
            }

            if (verticalDiff > VerticalSpringLength)
            {
                verticalDiff -= VerticalSpringLength;
            }
            else if (verticalDiff < -VerticalSpringLength)
            {
                verticalDiff += VerticalSpringLength;
            }
            else
            {
                verticalDiff = 0;
            }

            float enemyVelocityX = horizontalDiff * HorizontalSpringStrength;
            float enemyVelocityY = verticalDiff * VerticalSpringStrength;

            var newPos = transform.position;
            // Differences are measured as position minus target, so subtracting moves toward the
            // target. For example, 1 unit too high gives (1 - 0.3) * 5 = 3.5 units per second
            // downward.
            newPos.y -= enemyVelocityY * Time.deltaTime;
            newPos.x -= enemyVelocityX * Time.deltaTime;
            transform.position = newPos;
        }

        public override void DoDeath()
        {
            StopAllCoroutines();
	        // Death is reported only when an entity is held, carries that component and is still
	        // alive, and no points are granted.
	        if (entity != null)
            {
                var enemy = entity.GetComponent<SoldierAntBossEntity>();
                if (enemy != null)
                {
                    if (enemy.IsAlive)
                    {
                        EntityDeath(entity, false);
                    }
                }
            }
        }

        internal override void EntityDeath(GameObject entity, bool gainPoints)
        {
            // The parameter shadows the field: the message names the held entity (this.entity),
            // while the worth is read from the entity passed in.
            var msg = new BossDeathMessage(this.entity, entity.GetComponent<EnemyBase>().CurrWorth);
            MessageBus.Instance.PublishMessage(msg);
        }
    }
}
