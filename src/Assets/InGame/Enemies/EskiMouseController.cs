/*
 * Holds one pooled boss entity as a child and moves itself, and so the entity, after the player.
 * Spawn takes the entity from the GameObjectManager pool using the first template, initiates its
 * EskiMouseAi and starts a coroutine that samples the path's center line every 0.3 seconds.
 * FixedUpdate pulls this object toward that x, and toward a fixed height above the player, with a
 * spring that has a dead zone. Death is reported through a BossDeathMessage on the MessageBus, and
 * Return gives the entity back to the pool.
 */
using System.Collections;
using UnityEngine;
using GarnoLin.Infinity.InGame.Enemy;
using GarnoLin.Infinity.InGame.Player;
using Assets.Utilities.MessageBus;
using GarnoLin.Infinity.InGame.Path;
using GarnoLin.Infinity.InGame.Utilities;
namespace Assets.InGame.Enemies
{

    public class EskiMouseController : EnemyController
    {

        private GameObject entity;
        private EskiMouseAi script;
        /// <summary>
        /// The x of the path center line, written by UpdateMidPoint and read by SetPosition.
        /// </summary>
        private float targetXPosition;
        private PathController path;
        protected PlayerController player;
        public float VerticalOffsetFromPlayer = 10;
        /// <summary>
        /// Per axis, a spring length is the half-width of a dead zone, and a strength turns the
        /// distance beyond it into a speed.
        /// </summary>
        public float HorizontalSpringLength = 0.3f;
        public float HorizontalSpringStrength = 0.1f;
        public float VerticalSpringLength = 0.3f;
        public float VerticalSpringStrength = 5.0f;

        public override float DorvodorUnits
        {
            // Before any entity exists, the value comes from the first template's EnemyBase rather
            // than from a live instance.
            get
            {
                if (script != null)
                {
                    return script.CurrDorvodorUnits;
                }
                else
                {
                    return Templates[0].gameObject.GetComponent<EnemyBase>().CurrDorvodorUnits;
                }
            }
        }

        public override void Start()
        {
            path = PathController.Instance;
            player = PlayerController.Instance;
        }

        /// <summary>
        /// Stopping coroutines ends UpdateMidPoint, and clearing entity lets the next Spawn take a
        /// fresh one from the pool.
        /// </summary>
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
            
            if (!player)
            {
                player = PlayerController.Instance;
            }
            if (!path)
            {
                path = PathController.Instance;
            }

        }

        /// <summary>
        /// Only the first Spawn, or the first after Return, creates the entity; later calls only
        /// move this object. The entity sits at local zero, so it rides along with this transform.
        /// script.Initiate must come before the coroutine starts, because UpdateMidPoint exits at
        /// once unless IsAlive is already true.
        /// </summary>
        internal override void Spawn(Vector3 pos)
        {
            transform.position = pos;
            if (entity == null)
            {
                GameObject template = Templates[0];
                entity = GameObjectManager.Instance.Get(template.GetComponent<DynamicEntityBase>().Id, transform);
                entity.GetComponent<EnemyBase>().Owner = this;
                entity.transform.localPosition = Vector3.zero;
                script = entity.GetComponent<EskiMouseAi>();
                script.Initiate();
                StartCoroutine("UpdateMidPoint");
            }
        }

        public void FixedUpdate()
        {
            if (script != null && script.EnemySetActive)
            {
                SetPosition();
            }
        }

        /// <summary>
        /// Samples the center line at the height the boss aims for, not its current height. It
        /// refreshes only every 0.3 seconds, so the target can lag the path, and it loops until the
        /// AI is no longer alive.
        /// </summary>
        internal virtual IEnumerator UpdateMidPoint()
        {
            while (script.IsAlive)
            {
                var pos = transform.position;
                pos.y = player.transform.position.y + VerticalOffsetFromPlayer;
                Vector3 mid = path.GetCenterLinePos(pos);
                targetXPosition = mid.x; // Possible Optimization; Best Effort Basis
                yield return new WaitForSeconds(0.3f);
            }
        }
        /// <summary>
        /// Example with the default horizontal values: x 1.3 right of the target leaves 1.0 past
        /// the dead zone, a force of 0.1, so x drops by 0.1 times the step (0.002 at a 0.02 s
        /// step). Inside ±0.3 that axis stays put. This runs from FixedUpdate, where Time.deltaTime
        /// gives the fixed step.
        /// </summary>
        protected virtual void SetPosition()
        {

            float HorizontalDistance = transform.position.x - targetXPosition;
            float VerticalDistance = transform.position.y - (player.transform.position.y + VerticalOffsetFromPlayer);
            if (HorizontalDistance > HorizontalSpringLength)
            {
                HorizontalDistance -= HorizontalSpringLength;
            }
            else if (HorizontalDistance < -HorizontalSpringLength)
            {
                HorizontalDistance += HorizontalSpringLength;
            }
            else
            {
                HorizontalDistance = 0.0f;
            }
            if (VerticalDistance > VerticalSpringLength)
            {
                VerticalDistance -= VerticalSpringLength;
            }
            else if (VerticalDistance < -VerticalSpringLength)
            {
                VerticalDistance += VerticalSpringLength;
            }
            else
            {
                VerticalDistance = 0.0f;
            }
            float HorizontalForce = HorizontalSpringStrength *  HorizontalDistance;
            float VerticalForce = VerticalSpringStrength * VerticalDistance;
            Vector3 pos = transform.position;
            pos.y -= VerticalForce*  Time.deltaTime;
            pos.x -= HorizontalForce * Time.deltaTime;
            transform.position = pos;

        }


        /// <summary>
        /// EskiMouseAi derives from SoldierAntBossEntity, so this lookup finds it; the death is
        /// reported only while the boss is still alive.
        /// </summary>
        public override void DoDeath()
        {
            StopAllCoroutines();
            if (entity != null)
            {
                SoldierAntBossEntity boss = entity.GetComponent<SoldierAntBossEntity>();
                if (boss != null && boss.IsAlive)
                {
                    EntityDeath(entity, false);
                }
            }
        }

        internal override void EntityDeath(GameObject entity, bool gainPoints)
        {
            BossDeathMessage msg = new BossDeathMessage(this.entity, entity.GetComponent<EnemyBase>().CurrWorth);
            MessageBus.Instance.PublishMessage(msg);
        }

 
    }
}
