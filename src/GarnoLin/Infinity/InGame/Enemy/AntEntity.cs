/*
 * Moves an ant straight down and, when it bumps an obstacle or turret, sends it to a point beside
 * the blocker before it turns back down. NavigateAroundObstacle casts rays left and right to see
 * how far the ant may shift, and CheckMaxDist casts down from each candidate point to pick one
 * with the longest clear run. UpdatePosition then walks toward targetPos until it is within one
 * unit. Damage, pitfalls and player contact end in Owner.EntityDeath, and DoDeath plays the
 * matching clip before Owner.Dispose. Initiate must run before use because it sets the speed, the
 * direction and the obstacle mask.
 */
using UnityEngine;
using System.Collections;
using Assets.Utilities;
using Assets.Scripts.Game;

namespace GarnoLin.Infinity.InGame.Enemy
{
    [RequireComponent(typeof(FlashOnHit))]
    public class AntEntity : EnemyBase
    {
        public int MoveLeftClip;
        public int MoveRightClip;
        public int MoveUpClip;
        public int MoveDownClip;
        public int FallDownClip;

        /// <summary>
        /// Speed at spawn is MoveSpeed plus MoveSpeedDifficultyScale per level cycle, capped at
        /// MoveSpeedMax; see Initiate.
        /// </summary>
        public float MoveSpeed;
        public float MoveSpeedDifficultyScale;
        public float MoveSpeedMax;
        /// <summary>
        /// Set true by Initiate; while it is true, touching a pitfall does not kill the ant, and
        /// nothing in this class clears it.
        /// </summary>
        public bool IsSpawning;

        protected tk2dSpriteAnimator animator;

        protected int obstacleLayer;
        protected int pitfallLayer;
        protected int playerLayer;
        protected int fatalObstacleLayer;
        protected int turretLayer;
        protected int waterLayer;

        /// <summary>
        /// Unit direction of travel, multiplied by currentMoveSpeed each frame.
        /// </summary>
        protected Vector3 moveDir;
        public float currentMoveSpeed;
        /// <summary>
        /// Vector3.zero means no detour is in progress; any other value is the side point the ant
        /// is walking to.
        /// </summary>
        protected Vector3 targetPos;
        /// <summary>
        /// Shared hit buffer for every raycast here, so each cast reports at most five hits.
        /// </summary>
        RaycastHit2D[] results = new RaycastHit2D[5];
        int obstacleFilter;
        protected Collider2D antCollider;

		public override void Start () 
        {
            base.Start();
        }

        public virtual void UpdatePosition()
        {
            if (IsAlive)
            {
                // Step along the current direction, scaled by speed and frame time.
                transform.localPosition += moveDir * currentMoveSpeed * Time.deltaTime;
                if (targetPos != Vector3.zero)
                {
                    // Within one unit of the detour point the detour ends: the target is cleared
                    // and the ant faces down again.
                    if ((transform.position - targetPos).magnitude < 1.0f)
                    {
                        targetPos = Vector3.zero;
                        moveDir = Vector3.down;
                        animator.Play(AnimationLibrary.GetClipById(MoveDownClip));
                    }
                }
            }
            return;
        }

        protected void NavigateAroundObstacle()
        {
            // maxDist is shared by both sides, so all six candidates compete for a single pick.
            int hitCount = 0;
            float maxDist = 0;
            Vector3 offset = Vector3.zero;
            float minDistToLeft = float.MaxValue;
            float minDistToRight = float.MaxValue;
            // Left ray of length 5; minDistToLeft stays at MaxValue when nothing is hit, and then
            // all three left offsets are tried.
            hitCount = Physics2D.RaycastNonAlloc(transform.position, Vector2.left, results, 5, obstacleFilter);
            if (hitCount > 0)
            {
                for (int i = 0; i < hitCount; ++i)
                {
                    if (results[i].distance < minDistToLeft)
                    {
                        minDistToLeft = results[i].distance;
                    }
                }
            }
            offset = new Vector3(-4.5f, 0.0f, 0.0f);
            // A candidate is tried only if it lies closer than the nearest left obstacle: with a
            // wall 3.2 to the left, -4.5 is skipped while -3.0 and -1.5 are tried.
            if (offset.x > -minDistToLeft)
            {
                CheckMaxDist(ref maxDist, ref offset);
            }
            offset = new Vector3(-3.0f, 0.0f, 0.0f);
            if (offset.x > -minDistToLeft)
            {
                CheckMaxDist(ref maxDist, ref offset);
            }
            offset = new Vector3(-1.5f, 0.0f, 0.0f);
            if (offset.x > -minDistToLeft)
            {
                CheckMaxDist(ref maxDist, ref offset);
            }

            // The right side repeats the left logic with mirrored offsets, tried after the left
            // ones.
            hitCount = Physics2D.RaycastNonAlloc(transform.position, Vector2.right, results, 5, obstacleFilter);
            if (hitCount > 0)
            {
                for (int i = 0; i < hitCount; ++i)
                {
                    if (results[i].distance < minDistToRight)
                    {
                        minDistToRight = results[i].distance;
                    }
                }
            }
            offset = new Vector3(4.5f, 0.0f, 0.0f);
            if (offset.x < minDistToRight)
            {
                CheckMaxDist(ref maxDist, ref offset);
            }
            offset = new Vector3(3.0f, 0.0f, 0.0f);
            if (offset.x < minDistToRight)
            {
                CheckMaxDist(ref maxDist, ref offset);
            }
            offset = new Vector3(1.5f, 0.0f, 0.0f);
            if (offset.x < minDistToRight)
            {
                CheckMaxDist(ref maxDist, ref offset);
            }
            // With walls too close on both sides no point is chosen, and the ant keeps on down.
            if (targetPos == Vector3.zero)
            {
                return;
            }

            // Heading toward the chosen point; the clip is picked by the horizontal sign first, so
            // the up and down clips play only when x is exactly zero.
            moveDir = (targetPos - transform.position);
            moveDir.Normalize();
            if (moveDir.x > 0)
            {
                animator.Play(AnimationLibrary.GetClipById(MoveRightClip));
            }
            else if (moveDir.x < 0)
            {
                animator.Play(AnimationLibrary.GetClipById(MoveLeftClip));
            }
            else if (moveDir.y < 0)
            {
                animator.Play(AnimationLibrary.GetClipById(MoveDownClip));
            }
            else if (moveDir.y > 0)
            {
                animator.Play(AnimationLibrary.GetClipById(MoveUpClip));
            }
        }

        /// <summary>
        /// A candidate whose downward ray hits nothing sets maxDist to 20 and always takes
        /// targetPos, so of several fully clear candidates the last one tried wins, with +1.5 tried
        /// last. Otherwise it takes targetPos only when one of its hits lies farther than the
        /// current maxDist.
        /// </summary>
        private bool CheckMaxDist(ref float maxDist, ref Vector3 offset)
        {
            // Ray of length 20 cast down from the candidate point, against the same obstacle,
            // fatal-obstacle and turret mask.
            int hitCount = Physics2D.RaycastNonAlloc(transform.position + offset, Vector2.down, results, 20f, obstacleFilter);
            if (hitCount > 0)
            {
                for (int i = 0; i < hitCount; ++i)
                {
                    if (results[i].distance > maxDist)
                    {
                        maxDist = results[i].distance;
                        targetPos = transform.position + offset;
                    }
                }
            }
            else
            {
                maxDist = 20.0f;
                targetPos = transform.position + offset;
                return true;
            }
            return false;
        }

        protected override void OnTriggerEnter2D(Collider2D other)
        {
            Logger.Log("AntEntity", "OnTriggerEnter2D", "Start", Logger.Level.Verbose);
            Logger.Log("SoldierAntController", "OnTriggerEnter2D", "[Trigger] obj: " + other.gameObject + " layer: " + other.gameObject.layer + " active zone: " + activeZone, Logger.Level.Verbose);
            if (IsAlive)
            {
                // Only bullets owned by the player deal damage, and the bullet is told it hit;
                // explosions deal their damage whatever their source.
                if (other.gameObject.layer == projectileLayer)
                {
                    Bullet bullet = other.GetComponent<Assets.Scripts.Game.Bullet>();
                    if (bullet.bulletOwner == Bullet.BulletOwner.Player)
                    {
                        TakeDamage(bullet.GetDamage());
                        bullet.OnHit();
                    }
                }
                else if (other.gameObject.layer == explosionLayer || other.gameObject.layer == bulletExplosion)
                {
                    Explosion explosion = other.GetComponent<Explosion>();
                    TakeDamage(explosion.Damage);
                }
                else if(other.gameObject.layer == activeZone)
                    {}
            }
            Logger.Log("AntEntity", "OnTriggerEnter2D", "End", Logger.Level.Verbose);
        }

        protected override void OnCollisionEnter2D(Collision2D other)
        {
            Logger.Log("AntEntity", "OnCollisionEnter2D", "Start", Logger.Level.Verbose);
            if (IsAlive)
            {
                if (other.gameObject.layer == obstacleLayer || other.gameObject.layer == turretLayer)
                {
                    // A new detour starts only when none is running, so repeated contacts do not
                    // reroute the ant halfway.
                    if (targetPos == Vector3.zero)
                    {
                        NavigateAroundObstacle();
                    }
                }
                else if (other.gameObject.layer == pitfallLayer && other.transform != transform.parent)
                {
                    if (!IsSpawning)
                    {
                        // The cause is set before EntityDeath so that DoDeath plays the fall clip
                        // rather than the splat.
                        CauseOfDeath = NpcCauseOfDeath.Pitfall;
                        Owner.EntityDeath(gameObject, false);
                    }
                }
                else if (other.gameObject.layer == playerLayer)
                {
                    // Player contact goes through TakeDamage, so it kills only when health is 100
                    // or less.
                    TakeDamage(100);
                }
            }
            Logger.Log("AntEntity", "OnCollisionEnter2D", "End", Logger.Level.Verbose);
        }

        /// <summary>
        /// With 30 health, a hit of 10 leaves 20 and plays the hit sound and flash; a hit of 30
        /// reaches 0 and reports death instead.
        /// </summary>
        protected override void TakeDamage(float dmg)
        {
            CurrHealth -= dmg;
            if (CurrHealth <= 0)
            {
                Owner.EntityDeath(gameObject, true);
            }
            else
            {
                EnemySoundHelper.PlayHitAudio();
                Flasher.OnHit();
            }
        }

        public override IEnumerator DoDeath()
        {
            Logger.Log("AntEntity", "DoDeath", "Start", Logger.Level.Verbose);
            // IsAlive is cleared and the collider disabled first, so a second DoDeath, trigger or
            // collision does nothing while the clip plays.
            if (IsAlive)
            {
                StopCoroutine("Shoot");
                IsAlive = false;
                antCollider.enabled = false;
                EnemySoundHelper.RandomPlayDeath();
                // Initiate defaults the cause to Projectile, which plays the "splat" clip by name;
                // any cause other than these two skips straight to Dispose.
                switch (CauseOfDeath)
                {
                    case NpcCauseOfDeath.Projectile:
                        yield return StartCoroutine(Utilities.Helpers.WaitOnAnimation(animator, "splat", null));
                        break;
                    case NpcCauseOfDeath.Pitfall:
                        yield return StartCoroutine(Utilities.Helpers.WaitOnAnimation(animator, animator.GetClipById(FallDownClip), null));
                        break;
                }
                Owner.Dispose(gameObject);
            }
            Logger.Log("AntEntity", "DoDeath", "End", Logger.Level.Verbose);
        }

        /// <summary>
        /// Hides the base Awake with new; it calls the base first, then resolves layer indices once
        /// and finds the animator in a child.
        /// </summary>
        public new void Awake()
        {
            base.Awake();
            obstacleLayer = LayerMask.NameToLayer("Obstacle");
            pitfallLayer = LayerMask.NameToLayer("Pitfall");
            playerLayer = LayerMask.NameToLayer("Player");
            turretLayer = LayerMask.NameToLayer("Turret");
            fatalObstacleLayer = LayerMask.NameToLayer("FatalObstacle");
            waterLayer = LayerMask.NameToLayer("Water");

            animator = GetComponentInChildren<tk2dSpriteAnimator>();
            antCollider = GetComponent<Collider2D>();
        }

        public override void Initiate()
        {
            base.Initiate();
            Logger.Log("AntEntity", "Initiate", "Start", Logger.Level.Verbose);
            IsSpawning = true;
            // With MoveSpeed 2, scale 0.5 and cycle 3 this gives 3.5, which a MoveSpeedMax of 3
            // cuts to 3.
            currentMoveSpeed = MoveSpeed + MoveSpeedDifficultyScale * GameManager.Instance.CurrentLevelCycle;
            currentMoveSpeed = currentMoveSpeed > MoveSpeedMax ? MoveSpeedMax : currentMoveSpeed;
            moveDir = Vector3.down;
            targetPos = Vector3.zero;
            // Bit mask of the three blocking layers used by every raycast.
            obstacleFilter = (1 << obstacleLayer) | (1 << fatalObstacleLayer) | (1 << turretLayer);
            CauseOfDeath = NpcCauseOfDeath.Projectile;
            IsAlive = true;
            antCollider.enabled = true;

            animator.Play(AnimationLibrary.GetClipById(MoveDownClip));

            Logger.Log("AntEntity", "Initiate", "End", Logger.Level.Verbose);
        }

        public override void Return()
        {
            Logger.Log("AntEntity", "Return", "Start", Logger.Level.Verbose);
            IsAlive = false;
            antCollider.enabled = false;
            // Stopping all coroutines also cuts short a death animation that is running, so the
            // entity is disposed at once.
            StopAllCoroutines();

            Owner.Dispose(gameObject);
            Logger.Log("AntEntity", "Return", "End", Logger.Level.Verbose);
        }
    }
}
