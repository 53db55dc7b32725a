/*
 * Controls one pillbug. While it is alive and EnemySetActive is true, FixedUpdate walks it slowly
 * downward for WaitPlayerTime and plays the curl clip. It then rolls, steering toward the player
 * with CurveMotionStateMachineState, until its height relative to the player drops below
 * OffTrackvertical; after that it coasts along its last direction in Death. Collisions with
 * turrets, obstacles or other enemies switch to CollisionState for a short rebound on
 * EnemyMoveBaseState, and rolling then resumes. Pitfall or water contact shrinks it and hands it
 * to Owner.Dispose. Initiate resets every per-spawn value.
 */
using Assets.Utilities;
using GarnoLin.Infinity.InGame.Enemy;
using GarnoLin.Infinity.InGame.Path;
using GarnoLin.Infinity.InGame.Player;
using GarnoLin.Infinity.InGame.Utilities;
using UnityEngine;
using System.Collections;
using Assets.InGame.Enemies;
using Assets.Scripts.Game;

namespace GarnoLin.Infinity.InGame.Enemy
{
    public class PillbugAi : AntEntity
    {
        public int PillbugWalkAnimationclip;
        public int PillbugCurledAnimationClip;
        public int PillbugScrollingAnimationClip;
        public float WaitPlayerTime;
        public float MovementSpeed;
        /// <summary>
        /// Set in Initiate from MovementSpeed plus a per-level-cycle increment, capped at
        /// MobileSpeedMax. It is used for rolling, rebounds and the final coast.
        /// </summary>
        protected float currMovementSpeed;
        public float MobileSpeedIncrementor;
        public float MobileSpeedMax;
        public float SeekStrength;
        /// <summary>
        /// Rolling ends once pillbug y minus player y falls below this value.
        /// </summary>
        public float OffTrackvertical;
        /// <summary>
        /// Passed as the first two arguments of every rebound Play call, and halved for bumps with
        /// other enemies.
        /// </summary>
        public float ReboundDistance;

        protected bool enemyActive;
        protected Vector3 driftDirection = Vector3.down;
        /// <summary>
        /// Current uniform scale during ShrinkAnt. Initiate resets it to 1.
        /// </summary>
        private float antSize = 1;

        private enum PillbugStates
        {
            WaitingPlayer,
            CurledState,
            RollingState,
            CollisionState,
            Death
        }

        private CurveMotionStateMachineState curveMotionStateMachineState;
        private EnemyMoveBaseState enemyMoveBaseState;

        protected PathController path;
        protected PlayerController player;
        /// <summary>
        /// Layer index of "Enemy", cached in Awake and compared with collision layers.
        /// </summary>
        protected int enemyLayerTag;

        #region attributes
        public bool EnemySetActive
        {
            get
            {
                return enemyActive;
            }
            set
            {
                enemyActive = value;
            }
        }

        #endregion

        private PillbugStates pillbugState;
        /// <summary>
        /// pastTime and isStart are shared by all states and cleared together by ResetCounters.
        /// </summary>
        private float pastTime;
        private bool isStart;

        /// <summary>
        /// The check comes before the increment, so a time of 0 returns true on the first call.
        /// Returning true also clears isStart, so the caller's next state runs its entry actions.
        /// </summary>
        protected virtual bool TimerHelper(float time)
        {
            if (pastTime >= time)
            {
                ResetCounters();
                return true;
            }
            else
            {
                pastTime += Time.fixedDeltaTime;
                return false;
            }
        }

        protected virtual void ResetCounters()
        {
            isStart = false;
            pastTime = 0;
        }

        public virtual void FixedUpdate()
        {
            if (IsAlive && EnemySetActive)
            {
                switch (pillbugState)
                {
                    case PillbugStates.WaitingPlayer:
                        WaitingPlayerHelper();
                        break;
                    case PillbugStates.CurledState:
                        CurledStateHelper(); ;
                        break;
                    case PillbugStates.RollingState:
                        RollingHelper();
                        break;
                    case PillbugStates.CollisionState:
                        // Waits for the rebound to finish, then resumes rolling directly without
                        // replaying the curl.
                        if (enemyMoveBaseState.Finished)
                        {
                            pillbugState = PillbugStates.RollingState;
                        }
                        break;
                    case PillbugStates.Death:
                        break;
                    default:

                        break;
                }
            }
        }

        void WaitingPlayerHelper()
        {
            if (!isStart)
            {
                isStart = true;
                // should be faster than the pillbugspeed so that it would not be  stuck behind the pillbug
                enemyMoveBaseState.Play(0, 100f, 0, currentMoveSpeed * .2f, Vector3.down);
            }
            // When the wait ends, the downward walk stops and the reset counters let
            // CurledStateHelper run its entry.
            if (TimerHelper(WaitPlayerTime))
            {
                enemyMoveBaseState.Stop();
                pillbugState = PillbugStates.CurledState;
            }
        }


        private void CurledStateHelper()
        {
            if (!isStart)
            {
                isStart = true;
                animator.Play(animator.GetClipById(PillbugCurledAnimationClip));
            }

            // Polled every step after the curl clip starts. Once it stops, rolling begins heading
            // downward with the scrolling clip.
            if (!animator.IsPlaying(animator.GetClipById(PillbugCurledAnimationClip)))
            {
                ResetCounters();
                animator.Play(animator.GetClipById(PillbugScrollingAnimationClip));
                curveMotionStateMachineState.Direction = Vector3.down;
                pillbugState = PillbugStates.RollingState;
                EnemySoundHelper.PlayBackGroundMusic(0);
            }
        }

        void RollingHelper()
        {
            // Play is called every step with the player's transform, so steering follows the
            // player's current position.
            curveMotionStateMachineState.Play(player.transform);
            // Example: with OffTrackvertical -5, a pillbug at y 2 and the player at y 8 give -6.
            // That is below -5, so steering stops and the pillbug coasts along its last direction.
            if (transform.position.y - player.transform.position.y < OffTrackvertical)
            {
                pillbugState = PillbugStates.Death;
                curveMotionStateMachineState.Stop();
                enemyMoveBaseState.Play(100,100, currMovementSpeed, currMovementSpeed, curveMotionStateMachineState.Direction);
            }
        }

        public override IEnumerator DoDeath()
        {
            // Clearing state first stops all motion and coroutines before the base death runs.
            DeathHelper();
            return base.DoDeath();
        }

        void DeathHelper()
        {
            pillbugState = PillbugStates.Death;
            StopAllCoroutines();
            enemyMoveBaseState.Stop();
            curveMotionStateMachineState.Stop();
            EnemySetActive = false;
            animator.Stop();
        }


        /// <summary>
        /// Only player-owned bullets deal damage and are consumed. Explosions deal an amount equal
        /// to the current health.
        /// </summary>
        protected override void OnTriggerEnter2D(Collider2D other)
        {
            if (IsAlive)
            {
                if (other.gameObject.layer == projectileLayer)
                {

                    var projectile = other.GetComponent<Bullet>();
                    if (projectile.bulletOwner == Bullet.BulletOwner.Player)
                    {
                        TakeDamage(projectile.GetDamage());
                        projectile.OnHit();
                    }
                }
                else if (other.gameObject.layer == explosionLayer || other.gameObject.layer == bulletExplosion)
                {
                    TakeDamage(CurrHealth);
                }
            }
        }

        public override void Return()
        {
            // The same shutdown as death runs before the base return, so no movement or coroutine
            // outlives the object.
            DeathHelper();
            base.Return();
        }

        protected override void OnCollisionEnter2D(Collision2D other)
        {
            // Collisions are ignored until the formation controller sets EnemySetActive.
            if (IsAlive && enemyActive)
            {
                if (other.gameObject.layer == pitfallLayer || other.gameObject.layer == waterLayer)
                {
                    enemyMoveBaseState.Stop();
                    curveMotionStateMachineState.Stop();
                    EnemySetActive = false;
                    animator.Stop();
                    pillbugState = PillbugStates.Death;
                    CauseOfDeath = NpcCauseOfDeath.Pitfall;
                    animator.Stop();
                    StopAllCoroutines();
                    // Earlier coroutines are stopped first, so the shrink is the only one running.
                    // Water also counts as a pitfall death.
                    StartCoroutine(ShrinkAnt());
                }
                else if (other.gameObject.layer == turretLayer || other.gameObject.layer == obstacleLayer || other.gameObject.layer == enemyLayerTag)
                {
                    // Rolling motion is halted and the rebound chosen by CollisionDriftHelper runs
                    // until it finishes.
                    pillbugState = PillbugStates.CollisionState;
                    enemyMoveBaseState.Stop();
                    curveMotionStateMachineState.Stop();
                    CollisionDriftHelper(other);
                }
                else if (other.gameObject.layer == playerLayer)
                {
                    // Touching the player deals a fixed 100 damage to the pillbug.
                    TakeDamage(100);
                }
            }
        }

        protected virtual void CollisionDriftHelper(Collision2D other)
        {
            driftDirection = Vector3.zero;
            Vector3 mid = path.GetCenterLinePos(gameObject.transform.position);
            // Example: with the centre point at x 0 and an obstacle at x 1, the vector's x is -1.
            // The drift then becomes (-1, 1, 0), which moves the pillbug left, away from the
            // obstacle, and up.
            float side = (mid - other.transform.position).normalized.x;
            if (other.gameObject.layer == obstacleLayer || other.gameObject.layer == pitfallLayer || other.gameObject.layer == turretLayer)
            {
                // The side is 0 when the obstacle lies straight above or below the centre point,
                // so the player's side is used instead.
                if (side != 0)
                {
                    driftDirection = driftDirection + new Vector3(side, 1, 0);
                }
                else
                {
                    driftDirection = driftDirection + new Vector3((player.transform.position - gameObject.transform.position).normalized.x, 1, 0);
                }
                enemyMoveBaseState.Play(ReboundDistance, ReboundDistance, currMovementSpeed, currMovementSpeed, driftDirection);
            }
            else if (other.gameObject.layer == enemyLayerTag)
            {
                // Pushes away from the other enemy along x, plus upward, over half the rebound
                // distance.
                driftDirection = driftDirection + new Vector3((gameObject.transform.position - other.transform.position).normalized.x, 1, 0);
                enemyMoveBaseState.Play(ReboundDistance * .5f, ReboundDistance * .5f, currMovementSpeed, currMovementSpeed, driftDirection);
            }
        }

        /// <summary>
        /// The scale falls by deltaTime each frame, so going from 1 to 0.05 takes about 0.95
        /// seconds before the owner disposes of the object.
        /// </summary>
        private IEnumerator ShrinkAnt()
        {
            while (antSize > .05f)
            {
                transform.localScale = new Vector3(antSize, antSize, antSize);
                antSize -= Time.deltaTime;
                yield return null;
            }
            Owner.Dispose(gameObject);
        }

        /// <summary>
        /// Finds the two motion helpers among the children, which FixedUpdate and the collision
        /// handlers rely on.
        /// </summary>
        public void Awake()
        {
            base.Awake();
            enemyLayerTag = LayerMask.NameToLayer("Enemy");
            enemyMoveBaseState = GetComponentInChildren<EnemyMoveBaseState>();
            curveMotionStateMachineState = GetComponentInChildren<CurveMotionStateMachineState>();
        }

        public override void Start()
        {
            base.Start();
            player = PlayerController.Instance;
            path = PathController.Instance;
        }

        public override void Initiate()
        {
            base.Initiate();
            // Stops any shrink left running. Scale and rotation are then restored, because a
            // previous pitfall death may have left the object shrunk.
            StopAllCoroutines();
            pastTime = 0;
            isStart = false;
            antSize = 1;
            enemyActive = false;
            pillbugState = PillbugStates.WaitingPlayer;
            animator.Play(animator.GetClipById(PillbugWalkAnimationclip));
            transform.localScale = new Vector3(1,1,1);
            transform.eulerAngles = Vector3.zero;
			// Example: MovementSpeed 3, incrementor 0.5 and cycle 4 give 5. With MobileSpeedMax
			// 4.5, the next line caps it at 4.5 before it is passed to the curve motion.
			currMovementSpeed = MovementSpeed + GameManager.Instance.CurrentLevelCycle * MobileSpeedIncrementor;
			currMovementSpeed = currMovementSpeed > MobileSpeedMax ? MobileSpeedMax : currMovementSpeed;
            curveMotionStateMachineState.Speed = currMovementSpeed;
            curveMotionStateMachineState.SeekStrength = SeekStrength;
        }
    }
}
