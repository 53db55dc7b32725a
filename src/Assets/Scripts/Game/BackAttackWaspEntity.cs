/*
 * Runs one pooled enemy that rises from below the player, hovers while its gun fires, aims, then
 * dives and goes back to its pool. BeginBackAttack starts a chain of coroutines in which each
 * phase starts the next: FlyToAttackPosition, HoverAndFireAtPlayer, PrepareForDivebomb,
 * AttackPlayer. ReturnToPool and Kill stop whichever phase is running. Distances, speeds and fire
 * delay come from properties that scale with GameManager.Instance.CurrentLevelCycle and are
 * clamped to inspector limits. Start calls ReturnToPool, so the entity stays hidden and without a
 * collider until an attack begins.
 */
using System.Collections;
using GarnoLin.Infinity.InGame;
using GarnoLin.Infinity.InGame.Player;
using UnityEngine;

namespace Assets.Scripts.Game
{
    public class BackAttackWaspEntity : BackAttackEntityBase
    {
        private const int FlyingWaspClipID = 49;
        private const int DivingWaspClipID = 50;
        private const int SplatClipID = 21;

        [SerializeField]
        private float offsetFromPlayer = 8f;
        [SerializeField]
        private float minimumOffsetFromPlayer = 4f;
        [SerializeField]
        private float offsetDecrementor = 0.5f;
        [SerializeField]
        private float movementSpeed = 2.5f;
        [SerializeField]
        private float movementSpeedIncrementor = 0.5f;
        [SerializeField]
        private float maxMovementSpeed = 4f;
        [SerializeField]
        private float hoverTime = 1f;
        [SerializeField]
        private float hoverAndFireTime = 2f;
        [SerializeField]
        private WeaponSystem gun;
        [SerializeField]
        private float startingHealth = 6f;

        [SerializeField]
        private float horizontalMoveSpeed = 5f;
        [SerializeField]
        private float horizontalMoveSpeedMax = 10f;
        [SerializeField]
        private float horizontalMoveSpeedIncrementor = 0.5f;
        [SerializeField]
        private float playerFollowThreshold = 1f;
        [SerializeField]
        private float playerFollowDecrementor = 0.1f;
        [SerializeField]
        private float playerFollowMin = 0.5f;
        [SerializeField]
        private float initialFireDelay = 0.75f;
        [SerializeField]
        private float fireDelayMin = 0.25f;
        [SerializeField]
        private float fireDelayDecrementor = 0.1f;

        private float currentSpeed;
        private Transform originalParent;
        private Vector3 attackDirection = Vector3.down;
        private bool isAttacking;

        /// <summary>
        /// Height above the player at which the climb ends. With the defaults, cycle 3 gives 8 -
        /// 3*0.5 = 6.5, and cycle 10 gives 3, which is clamped up to 4.
        /// </summary>
        private float OffsetFromPlayer
        {
            get
            {
                var min = minimumOffsetFromPlayer;
                var determined = offsetFromPlayer - GameManager.Instance.CurrentLevelCycle * offsetDecrementor;
                return Mathf.Max(min, determined);
            }
        }

        /// <summary>
        /// Multiplier on the player's vertical speed during the climb. With the defaults, cycle 3
        /// gives 2.5 + 1.5 = 4, which already equals the cap.
        /// </summary>
        private float MovementSpeed
        {
            get
            {
                var max = maxMovementSpeed;
                var determined = movementSpeed + GameManager.Instance.CurrentLevelCycle * movementSpeedIncrementor;
                return Mathf.Min(max, determined);
            }
        }

        private float HorizontalMoveSpeed
        {
            get
            {
                var max = horizontalMoveSpeedMax;
                var determined = horizontalMoveSpeed + GameManager.Instance.CurrentLevelCycle * horizontalMoveSpeedIncrementor;
                return Mathf.Min(max, determined);
            }
        }

        /// <summary>
        /// Horizontal dead zone while hovering. With the defaults, cycle 3 gives 1 - 0.3 = 0.7, and
        /// cycle 6 gives 0.4, which is raised to 0.5.
        /// </summary>
        private float PlayerFollowDistance
        {
            get
            {
                var min = playerFollowMin;
                var determined = playerFollowThreshold - GameManager.Instance.CurrentLevelCycle * playerFollowDecrementor;
                return Mathf.Max(min, determined);
            }
        }

        /// <summary>
        /// Seconds between shots. With the defaults, cycle 3 gives 0.75 - 0.3 = 0.45, and cycle 6
        /// gives 0.15, which is raised to 0.25.
        /// </summary>
        private float FireDelay
        {
            get
            {
                var min = fireDelayMin;
                var determined = initialFireDelay - GameManager.Instance.CurrentLevelCycle * fireDelayDecrementor;
                return Mathf.Max(min, determined);
            }
        }

        private void Start()
        {
            // Recorded before ReturnToPool so that each return can reattach the wasp to this
            // parent.
            originalParent = transform.parent;
            gun.currentFireRate = FireDelay;
            ReturnToPool();
        }

        private void Update()
        {
            // Recomputed every frame so the climb keeps pace as the player's vertical speed
            // changes; only FlyToAttackPosition reads it.
            currentSpeed = PlayerController.Instance.VerticalMoveSpeed * MovementSpeed;
        }

        public override void BeginBackAttack()
        {
            coll.enabled = true;
            sprite.SetActive(true);
            currentHealth = startingHealth;
            anim.Play(anim.GetClipById(FlyingWaspClipID));
            // Puts the wasp at its pool parent's origin before FlyToAttackPosition detaches it, so
            // every attack starts from the same spot.
            transform.localPosition = Vector3.zero;
            StartCoroutine(FlyToAttackPosition());
        }

        public override void ReturnToPool()
        {
            StopAllCoroutines();
            gun.autoFire = false;
            isAttacking = false;
            coll.enabled = false;
            sprite.SetActive(false);
            transform.parent = originalParent;
            transform.localPosition = Vector3.zero;
            transform.eulerAngles = Vector3.zero;
        }

        private IEnumerator FlyToAttackPosition()
        {
            // Detached so the wasp moves in world space, unaffected by any later motion of its
            // parent.
            transform.parent = null;
            while (transform.position.y < PlayerController.Instance.transform.position.y + OffsetFromPlayer)
            {
                transform.position += currentSpeed * Vector3.up * Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }
            StartCoroutine(HoverAndFireAtPlayer());
        }

        private IEnumerator HoverAndFireAtPlayer()
        {
            gun.currentFireRate = FireDelay;
            gun.autoFire = true;
            // Phase timers use realtimeSinceStartup, so they count real seconds whatever
            // Time.timeScale is, while movement uses scaled deltaTime.
            var threshold = Time.realtimeSinceStartup + hoverAndFireTime;
            while (Time.realtimeSinceStartup < threshold)
            {
                // The wasp moves toward the player only when the x gap exceeds
                // PlayerFollowDistance. For example, player x 3 against wasp x 2 gives a gap of 1,
                // which is above 0.7, so it steps right.
                var diff = PlayerController.Instance.transform.position.x - transform.position.x;
                if (diff > PlayerFollowDistance)
                {
                    transform.position += Vector3.right * HorizontalMoveSpeed * Time.deltaTime;
                }
                else if (diff < -PlayerFollowDistance)
                {
                    transform.position += Vector3.left * HorizontalMoveSpeed * Time.deltaTime;
                }

                // Adding the player's own vertical speed keeps the wasp at a constant height above
                // the player while it hovers.
                transform.position += PlayerController.Instance.VerticalMoveSpeed * Vector3.up * Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }
            gun.autoFire = false;
            StartCoroutine(PrepareForDivebomb());
        }

        private IEnumerator PrepareForDivebomb()
        {
            var threshold = Time.realtimeSinceStartup + hoverTime;
            while (Time.realtimeSinceStartup < threshold)
            {
                transform.position += PlayerController.Instance.VerticalMoveSpeed * Time.deltaTime * Vector3.up;
                // The aim is refreshed every frame, so the dive follows where the player was on
                // the last frame of this phase.
                attackDirection = (PlayerController.Instance.transform.position - transform.position).normalized;
                // Adding 90° means the straight-down direction (0,-1) gives atan2 = -90°, which
                // becomes 0° of rotation, matching the Vector3.down default of attackDirection.
                var angle = Mathf.Atan2(attackDirection.y, attackDirection.x) + Mathf.PI * 0.5f;
                transform.eulerAngles = new Vector3(0, 0, angle * Mathf.Rad2Deg);
                yield return new WaitForEndOfFrame();
            }
            StartCoroutine(AttackPlayer());
        }

        private IEnumerator AttackPlayer()
        {
            isAttacking = true;
            anim.Play(anim.GetClipById(DivingWaspClipID));
            sounds.PlayEffects(1);
            // The dive ends once the wasp is more than 4 units below the player. Its speed is the
            // player's vertical speed applied along the aimed direction.
            while (transform.position.y >= (PlayerController.Instance.transform.position + Vector3.down * 4f).y)
            {
                transform.position += attackDirection * PlayerController.Instance.VerticalMoveSpeed * Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }
            ReturnToPool();
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            // Only bullets owned by the player damage the wasp and are used up through OnHit.
            // Explosions on either explosion layer always deal their Damage.
            if (other.gameObject.layer == projectileLayer)
            {
                var bullet = other.GetComponent<Bullet>();
                if (bullet.bulletOwner == Bullet.BulletOwner.Player)
                {
                    TakeDamage(bullet.GetDamage());
                    bullet.OnHit();
                }
            }
            else if (other.gameObject.layer == explosionLayer || other.gameObject.layer == bulletExplosionLayer)
            {
                var explosion = other.GetComponent<Explosion>();
                TakeDamage(explosion.Damage);
            }
        }

        public override void Kill()
        {
            // Stops the current phase so the wasp does not keep moving or chaining phases while
            // the death sequence runs.
            StopAllCoroutines();
            StartCoroutine(DoDeath());
        }

        protected override IEnumerator DoDeath()
        {
            // The gun is switched off before the base death sequence is handed back, so a dying
            // wasp stops firing.
            gun.autoFire = false;
            return base.DoDeath();
        }
    }
}
