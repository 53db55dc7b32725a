/*
 * Wraps a pooled beetle enemy in a parent object that carries it along the path. Spawn places this
 * object, takes the beetle entity from GameObjectManager as a child at local origin, runs its
 * Initiate and starts a coroutine. Every 0.3 seconds that coroutine samples the path centre line
 * at the player's height plus VerticalOffsetFromPlayer and keeps the x coordinate. While the
 * beetle's AI is alive, FixedUpdate calls SetPosition, so the AI's own move states only offset the
 * beetle inside this parent. The AI stays idle until a trigger on the activeZone layer sets its
 * EnemySetActive flag once. Deaths are published on the MessageBus as a boss or an NPC message,
 * depending on IsBoss.
 */
using GarnoLin.Infinity.InGame.Enemy;
using GarnoLin.Infinity.InGame.Utilities;
using UnityEngine;
using System.Collections;
using GarnoLin.Infinity.InGame.Path;
using Assets.Utilities.MessageBus;
using GarnoLin.Infinity.InGame.Player;

namespace Assets.InGame.Enemies
{
    /// <summary>
    /// 甲壳虫敌人（背部防护盾）的控制类
    /// </summary>
    public class BeetleController : BossJetpackGeneralController
    {
        #region Member Variables
        /// <summary>
        /// 是否为Boss
        /// </summary>
        public bool Boss;

        /// <summary>
        /// 脚本对象
        /// </summary>
        private BasicBeetleAi beetleAiscript;

        /// <summary>
        /// 控制器是否已经激活
        /// </summary>
        protected bool controllerActivated;

        #endregion Member Variables

        #region Member Functions

        //FixedUpdate and OnTriggerEnter2D should always be called from their derived cousins
        //改正了移动逻辑，乐观的使用移动（由父节点进行控制）而不是由自身的位置的变化进行控制
        protected override void FixedUpdate()
        {
            // beetleAiscript is only assigned in Spawn, so physics steps before spawning are
            // skipped here.
            if ((beetleAiscript != null) && (beetleAiscript.IsAlive))
            {
                SetPosition(); 
            }
        }

        /// <summary>
        /// 检测甲壳虫是否需要激活
        /// </summary>
        protected virtual void OnTriggerEnter2D(Collider2D other)
        {
            // controllerActivated makes activation happen only on the first entry into the zone;
            // Initiate clears it again for a reused controller.
            if (other.gameObject.layer == activeZone && !controllerActivated)
            {
                controllerActivated = true;
                // The AI's FixedUpdate does nothing until this flag is true, so its wait timer
                // only starts from here.
                entity.GetComponent<BasicBeetleAi>().EnemySetActive = true;
            } 
        }

        /// <summary>
        /// 初始化设置
        /// </summary>
        public override void Initiate()
        {
            base.Initiate();

            // Copies the inspector flag into the inherited IsBoss, which EntityDeath reads to
            // choose the message type.
            IsBoss = Boss;
            controllerActivated = false;
            if (player == null)
            {
                // The singletons are only a fallback. The mid-point coroutine reads player and
                // path on its first pass, which runs inside StartCoroutine, so both must be set
                // before Spawn.
                player = PlayerController.Instance;
            }
            if (path == null)
            {
                path = PathController.Instance;
            }
        }

        /// <summary>
        /// 设置敌人的生成位置
        /// </summary>
        /// <param name="pos">敌人的生成位置</param>
        internal override void Spawn(Vector3 pos)
        {
            transform.position = pos;
            // Only the first template is used; its DynamicEntityBase Id is the key for the pooled
            // instance.
            var template = Templates[0];
            entity = GameObjectManager.Instance.Get(template.GetComponent<DynamicEntityBase>().Id, transform);
            // The Owner link lets the AI call back into EntityDeath and Dispose.
            entity.GetComponent<EnemyBase>().Owner = this;
            // Puts the entity at the parent's origin, which is the point the AI's fall and climb
            // move away from and return to.
            entity.transform.localPosition = Vector3.zero;

            beetleAiscript = entity.GetComponent<BasicBeetleAi>();
            beetleAiscript.Initiate();

            // Started by name, so StopAllCoroutines in DoDeath also ends it.
            StartCoroutine("UpdateMidPoint");
        }

        /// <summary>
        /// 更新当前位置的中线位置（即所在点的轨迹中线）
        /// </summary>
        /// <returns></returns>
        internal override IEnumerator UpdateMidPoint()
        {

            // The loop ends on its own once the AI is marked dead.
            while (beetleAiscript.IsAlive)
            {
                //Update mid-point
                var pos = transform.position;
                // For example, with the player at y 10 and an offset of 2, the path is sampled at
                // y 12 and only the returned x is kept.
                pos.y = player.transform.position.y + VerticalOffsetFromPlayer;
                var mid = path.GetCenterLinePos(pos);
                targetXPosition = mid.x;

                yield return new WaitForSeconds(0.3f);
            }
        }

        /// <summary>
        /// 甲壳虫死亡触发的逻辑
        /// </summary>
        public override void DoDeath()
        {
            // Stops the mid-point loop before reporting the death.
            StopAllCoroutines();
            if (entity != null)
            {
                var entityScript = entity.GetComponent<BasicBeetleAi>();
                // The death is only reported while the AI still counts as alive, so an AI that has
                // already marked itself dead is skipped.
                if ((entityScript != null) && (entityScript.IsAlive))
                {
                    // A death forced from the controller passes gainPoints false, so it gives no
                    // points.
                    EntityDeath(entity, false);
                }
            }
        }


        /// <summary>
        /// 销毁他的敌人实体
        /// </summary>
        /// <param name="gameObject"></param>
        internal override void Dispose(GameObject gameObject)
        {
            base.Dispose(gameObject);
            // After the base disposal, a dispose message is published for the controller's own
            // object, not for the entity.
            PublishDisposeMessage(this.gameObject);
        }


        /// <summary>
        /// 敌人实体死亡执行的逻辑
        /// </summary>
        /// <param name="entity">敌人的物体</param>
        /// <param name="gainPoints">是否得分</param>
        internal override void EntityDeath(GameObject entity, bool gainPoints)
        {
            if (IsBoss)
            {
                // The boss message carries the controller's entity field and the worth read from
                // the object that was passed in.
                var message = new BossDeathMessage(this.entity, entity.GetComponent<EnemyBase>().CurrWorth);
                MessageBus.Instance.PublishMessage(message);
            }
            else
            {
                // The gainPoints flag from the caller is forwarded, so a pitfall death reported by
                // the AI passes true.
                var message = new NpcDeathMessage(entity, entity.GetComponent<EnemyBase>(), gainPoints);
                MessageBus.Instance.PublishMessage(message);
            }

        }

        #endregion Member Functions
    }
}
