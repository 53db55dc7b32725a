/*
 * Keeps a pooled False Queen boss entity hovering above the player and centred on the path. Spawn
 * fetches the entity from GameObjectManager as a child of this controller, initiates its
 * BossFalseQueenAi and starts UpdateMidPoint, which every 0.3 seconds samples the path centre line
 * and stores its x in targetXPosition. FixedUpdate then calls SetPosition, which eases this
 * controller's transform toward that x and toward a height VerticalOffsetFromPlayer above the
 * player. Start or Initiate must resolve player and path before Spawn, since both loops read them.
 */
namespace Assets.InGame.Enemies
{
    using System.Collections;
    using GarnoLin.Infinity.InGame.Enemy;
    using GarnoLin.Infinity.InGame.Path;
    using GarnoLin.Infinity.InGame.Player;
    using GarnoLin.Infinity.InGame.Utilities;

    using Assets.Utilities.MessageBus;

    using UnityEngine;

    /// <summary>
    ///     Represents the False Queen Boss Controller.
    /// </summary>
    public class BossFalseQueenController : EnemyController
    {
        #region private

        /// <summary>
        ///     Local Instance of boss.
        /// </summary>
        private GameObject entity;

        /// <summary>
        ///     The Boss script.
        /// </summary>
        private BossFalseQueenAi script;
        #endregion

        #region paths
        /// <summary>
        ///     The target position for the X axis.
        /// </summary>
        private float targetXPosition;

        /// <summary>
        ///     Represents the Path
        /// </summary>
        private PathController path;

        protected PlayerController player;

        /// <summary>
        /// Height above the player the boss aims for; used both for the path sample and for the
        /// vertical target in SetPosition.
        /// </summary>
        public float VerticalOffsetFromPlayer = 10.0f;
        /// <summary>
        /// Dead zone: a horizontal gap within plus or minus this value gives no motion, and a
        /// larger gap is shortened by it before scaling.
        /// </summary>
        public float HorizontalSpringLength = 0.3f;
        /// <summary>
        /// Units per second of movement per unit of remaining gap; with the defaults a horizontal
        /// gap of 2.3 moves the boss at (2.3 - 0.3) × 0.1 = 0.2 units per second.
        /// </summary>
        public float HorizontalSpringStrength = 0.1f;
        public float VerticalSpringLength = 0.3f;
        public float VerticalSpringStrength = 5f;
        #endregion

        #region properties

        /// <summary>
        ///     Gets the total DorvodorUnits recieved from the boss.
        /// </summary>
        public override float DorvodorUnits
        {
            get
            {
                // Until Spawn has set the script, the value comes from the first template's
                // EnemyBase instead.
                if (this.script != null)
                {
                    return this.script.CurrDorvodorUnits;
                }
                return this.Templates[0].gameObject.GetComponent<EnemyBase>().CurrDorvodorUnits;
            }
        }
        #endregion

        /// <summary>
        ///     Called on Start
        /// </summary>
        public override void Start()
        {
            this.path = PathController.Instance;
            this.player = PlayerController.Instance;
        }

        public override void Return()
        {
            // Stops UpdateMidPoint; clearing entity afterwards lets a later Spawn fetch a fresh
            // one, since Spawn only fetches when entity is null.
            this.StopAllCoroutines();

            GameObjectManager.Instance.Return(this.entity);
            this.entity = null;
            this.PublishDisposeMessage(this.gameObject);
        }

        /// <summary>
        ///     Initiates the controller and resolves the player and path references.
        /// </summary>
        public override void Initiate()
        {
            base.Initiate();

            this.IsBoss = true;
            if (!this.player)
            {
                this.player = PlayerController.Instance;
            }
            if (!this.path)
            {
                this.path = PathController.Instance;
            }
        }

        /// <summary>
        ///     Spawns the boss at the given position.
        /// </summary>
        /// <param name="pos">Spawn position.</param>
        internal override void Spawn(Vector3 pos)
        {
            this.transform.position = pos;
            // Repeated Spawn calls while an entity exists only move the controller; no second
            // entity or coroutine is started.
            if (this.entity == null)
            {
                var template = this.Templates[0];
                // Parented to this transform at local zero, so moving the controller in
                // SetPosition moves the boss with it.
                this.entity =
                    GameObjectManager.Instance.Get(template.GetComponent<DynamicEntityBase>().Id, this.transform);
                this.entity.GetComponent<EnemyBase>().Owner = this;
                this.entity.transform.localPosition = Vector3.zero;
                this.script = this.entity.GetComponent<BossFalseQueenAi>();
                this.script.Initiate();
                this.StartCoroutine("UpdateMidPoint");
            }
        }

        //FixedUpdate is called once every 20ms.
        public void FixedUpdate()
        {
            // No movement until Spawn has set the script and the AI reports itself active.
            if (this.script != null && this.script.EnemySetActive)
            {
                this.SetPosition();
            }
        }

        /// <summary>
        ///     Coroutine to Find the the path mid point essentially moving the boss.
        /// </summary>
        /// <returns>IEnumarator</returns>
        internal virtual IEnumerator UpdateMidPoint()
        {
            // Ends once the AI is no longer alive, freezing targetXPosition; the sample uses the
            // target height, not the boss's current height.
            while (this.script.IsAlive)
            {
                var pos = this.transform.position;
                pos.y = this.player.transform.position.y + this.VerticalOffsetFromPlayer;
                var mid = this.path.GetCenterLinePos(pos);
                this.targetXPosition = mid.x;
                yield return new WaitForSeconds(0.3f);
            }
        }

        protected virtual void SetPosition()
        {
            // Deltas are current minus target, so positive means the boss is right of or above its
            // target, and the position is later reduced by them.
            float deltaToTargetPositionX = transform.position.x - targetXPosition;
            float deltaToTargetPositionY = transform.position.y - (player.transform.position.y + VerticalOffsetFromPlayer);
            // Example with a spring length of 0.3: a delta of 1.0 becomes 0.7, -1.0 becomes -0.7,
            // and 0.2 becomes 0.
            if (deltaToTargetPositionX > HorizontalSpringLength)
            {
                deltaToTargetPositionX -= HorizontalSpringLength;
            }
            else if (deltaToTargetPositionX < -HorizontalSpringLength)
            {
                deltaToTargetPositionX += HorizontalSpringLength;
            }
            else
            {
                deltaToTargetPositionX = 0;
            }
            if (deltaToTargetPositionY > VerticalSpringLength)
            {
                deltaToTargetPositionY -= VerticalSpringLength;
            }
            else if (deltaToTargetPositionY < -VerticalSpringLength)
            {
                deltaToTargetPositionY += VerticalSpringLength;
            }
            else
            {
                deltaToTargetPositionY = 0;
            }
            float factorX = HorizontalSpringStrength * deltaToTargetPositionX;
            // With the defaults a vertical gap of 2.3 gives (2.3 - 0.3) × 5 = 10 units per second,
            // much stiffer than horizontal.
            float factorY = VerticalSpringStrength * deltaToTargetPositionY;

            // Update character's position
            Vector3 position = transform.position;
            position.y -= factorY * Time.deltaTime;
            position.x -= factorX * Time.deltaTime;
            transform.position = position;
        }

        /// <summary>
        ///     Executes the Death of the boss.
        /// </summary>
        public override void DoDeath()
        {
            // The death message is published only if the entity exists and its AI still reports
            // alive, so calls after the AI has died publish nothing.
            this.StopAllCoroutines(); 
            if (this.entity!= null)
            {
                var queen = this.entity.GetComponent<BossFalseQueenAi>();
                if (queen != null && queen.IsAlive)
                {
                  this.EntityDeath(this.entity, false);
                }
            }
        }

        /// <summary>
        ///     Publish Boss Death Message.
        /// </summary>
        /// <param name="entity">The boss entity.</param>
        /// <param name="gainPoints">The is always ignored.</param>
        internal override void EntityDeath(GameObject entity, bool gainPoints)
        {
            // The message carries this controller's entity and the worth of the entity passed in.
            var deathMessage = new BossDeathMessage(this.entity, entity.GetComponent<EnemyBase>().CurrWorth);
            MessageBus.Instance.PublishMessage(deathMessage);
        }
    }
}
