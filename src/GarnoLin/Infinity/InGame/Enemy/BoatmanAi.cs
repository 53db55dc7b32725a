/*
 * Runs a FixedUpdate state machine for a boatman enemy once EnemySetActive is set. It waits
 * WaitPlayerTime, moves down MovementDistance, then drifts down DriftDistance while firing once
 * and sweeping the weapon, and goes back to moving down. Hitting an obstacle, pitfall or another
 * enemy enters CollisionDrift, which replays the move state away from the contact; MoveDown
 * resumes when that finishes. All states share pastTime and isStart, and ResetCounters clears them
 * whenever a state completes so the next state's setup runs once. Initiate resets fields through
 * InitializeValues and derives level-scaled speeds and fire angle.
 */
using UnityEngine;
using System.Collections;
using GarnoLin.Infinity.InGame.Path;
using GarnoLin.Infinity.InGame.Player;
using GarnoLin.Infinity.InGame.Utilities;

namespace GarnoLin.Infinity.InGame.Enemy
{
    public class BoatmanAi : AntEntity
    {
        private enum BoatmanState
        {
            WaitPlayer,
            MoveDown,
            Drift,
            CollisionDrift
        }

        public int MoveAnimationclip;
        public int DriftAnimationclip;
        public int ShootAnimationclip;

        public float WaitPlayerTime;

        protected float currMovementSpeed;
        public float MovementSpeed;
        public float MovementSpeedIncrementor;
        public float MovementSpeedMax;
        public float MovementDistance;

        public float DriftSpeed;
        protected float currDriftSpeed;
        public float DriftSpeedIncrementor;
        public float DriftSpeedMax;
        public float DriftDistance;

        public float FireAllAngle;
        public float FireAngle;
        protected float currFireAngle;
        public float FireAngleDecrementor;
        public float FireAngleMin;

        public float WeaponRotationSpeed;

        /// <summary>
        /// The library DoDeath switches to. InitializeValues restores BathroomBugAnimation on each
        /// Initiate.
        /// </summary>
        public tk2dSpriteAnimation EnemyAnimation;
        public tk2dSpriteAnimation BathroomBugAnimation;

        protected float pastTime;
        protected bool isStart;
        /// <summary>
        /// Rebuilt from zero on each collision and reset to down by InitializeValues.
        /// </summary>
        protected Vector3 driftDirection = Vector3.down;

        protected EnemyMoveBaseState boatmanMoveState;
        protected WeaponSystem weaponSystem;
        protected WeaponRotationBaseState boatmanShootingState;
        protected PathController path;
        protected PlayerController player;

        private BoatmanState boatmanState;
        protected bool enemyActive;
        protected bool readyAttack;

        /// <summary>
        /// Layer index for "Enemy", looked up in Awake.
        /// </summary>
        protected int EnemyLayerTag;

        public bool EnemySetActive
        {
            get { return enemyActive; }
            set { enemyActive = value; }
        }

        public virtual void FixedUpdate()
        {
            if (IsAlive && EnemySetActive)
            {
                switch (boatmanState)
                {
                    case BoatmanState.WaitPlayer:
                        // TimerHelper resets the counters when it returns true, so MoveDown starts
                        // with its setup still pending.
                        if (TimerHelper(WaitPlayerTime))
                        {
                            boatmanState = BoatmanState.MoveDown;
                        }
                        break;

                    case BoatmanState.MoveDown:
                        MoveDownHelper();
                        break;

                    case BoatmanState.Drift:
                        DriftHelper();
                        break;

                    case BoatmanState.CollisionDrift:
                        // Waits for the move that CollisionDriftHelper started, then resumes
                        // moving down.
                        if (boatmanMoveState.Finished)
                        {
                            ResetCounters();
                            boatmanState = BoatmanState.MoveDown;
                        }
                        break;

                    default:

                        break;
                }
            }
        }

        private void MoveDownHelper()
        {
            if (!isStart)
            {
                // Stops whatever movement is still running before the new one is played.
                boatmanMoveState.Stop();
                animator.Play(animator.GetClipById (MoveAnimationclip));
                isStart = true;
                boatmanMoveState.Play(0.0f, MovementDistance, 0.0f, currMovementSpeed, Vector3.down);
            }

            if (boatmanMoveState.Finished)
            {
                ResetCounters();
                boatmanState = BoatmanState.Drift;
            }
        }

        private void DriftHelper()
        {
            if (!isStart)
            {
                boatmanMoveState.Stop();
                isStart = true;
                animator.Stop();
                boatmanMoveState.Play(0.0f, DriftDistance, 0.0f, currDriftSpeed, Vector3.down);
                // Fires one shot with cooldown per drift, while the sweep covers FireAllAngle at
                // WeaponRotationSpeed using the level-scaled fire angle.
                weaponSystem.ShootWithCoolDown();
                boatmanShootingState.Play(FireAllAngle, WeaponRotationSpeed, currFireAngle );

            }

            // Both the drift and the sweep must finish before the next move down.
            if (boatmanMoveState.Finished && boatmanShootingState.Finished)
            {
                ResetCounters();
                boatmanState = BoatmanState.MoveDown;
            }
        }

        protected virtual void CollisionDriftHelper(Collision2D other)
        {
            driftDirection = Vector3.zero;
            Vector3 currCenter = path.GetCenterLinePos(transform.position);
            // The x component of the unit vector from the contact toward the center line. For
            // example, center at x 0 and obstacle at x 2 at the same height gives -1, so the drift
            // is (-1, 1, 0).
            float xComp = (currCenter - other.transform.position).normalized.x;

            if ((other.gameObject.layer == obstacleLayer) || (other.gameObject.layer == pitfallLayer) || (other.gameObject.layer == turretLayer))
            {
                // A contact at the center's x gives 0, so the player's side is used instead.
                if (xComp != 0.0f)
                {
                    driftDirection += new Vector3(xComp, 1.0f, 0.0f);
                }

                else
                {
                    driftDirection += new Vector3((player.transform.position - transform.position).normalized.x, 1.0f, 0.0f);
                }

                
                // Uses the unscaled MovementSpeed and 1.5 times MovementDistance, not the
                // level-scaled speed.
                boatmanMoveState.Play(MovementDistance * 1.5f, MovementDistance * 1.5f, MovementSpeed, MovementSpeed, driftDirection);
            }
            else if (other.gameObject.layer == EnemyLayerTag)
            {
                // Against another enemy, the boatman drifts to the side away from it, half of
                // DriftDistance at the unscaled DriftSpeed.
                driftDirection += new Vector3((transform.position - other.transform.position).normalized.x, 1.0f, 0.0f);
                boatmanMoveState.Play(DriftDistance * 0.5f, DriftDistance * 0.5f, DriftSpeed, DriftSpeed, driftDirection);
            }
        }

        public override IEnumerator DoDeath()
        {
            // DoDeath contains no yield, so these steps run as soon as it is called rather than
            // when its result is enumerated.
            StopAllCoroutines();
            boatmanShootingState.Stop();
            boatmanMoveState.Stop();
            EnemySetActive = false;
            readyAttack = false;
            antCollider.enabled = false;
            animator.Stop();
            animator.Library = EnemyAnimation;
            return base.DoDeath();
        }

        protected override void OnCollisionEnter2D(Collision2D other)
        {

            if (IsAlive && EnemySetActive)
            {
                // Obstacle, enemy or pitfall contact stops movement and enters CollisionDrift
                // without resetting the counters.
                if ( (other.gameObject.layer == obstacleLayer) || (other.gameObject.layer == EnemyLayerTag) || (other.gameObject.layer == pitfallLayer))
                {
                    boatmanMoveState.Stop();
                    boatmanState = BoatmanState.CollisionDrift;
                    CollisionDriftHelper(other);
                }
                else if (other.gameObject.layer == playerLayer)
                {
                    // Player contact deals damage equal to the boatman's own Health.
                    TakeDamage(Health);
                }
            }
        }
        protected virtual bool TimerHelper(float time)
        {
            // Adds Time.fixedDeltaTime on each call and returns true, resetting the counters, once
            // the sum reaches time. For example, 1 second at a 0.02 step takes about 50 calls.
            if (pastTime >= time)
            {
                ResetCounters();
                return true;
            }
            else
            {
                pastTime += Time.fixedDeltaTime;
            }

            return false;
        }

        protected virtual void ResetCounters()
        {
            isStart = false;
            pastTime = 0.0f;
        }

        public void Awake()
        {
            base.Awake();
            EnemyLayerTag = LayerMask.NameToLayer("Enemy");
            weaponSystem = GetComponentInChildren<WeaponSystem>();
            boatmanMoveState = GetComponentInChildren<EnemyMoveBaseState>();
            boatmanShootingState = GetComponentInChildren<WeaponRotationBaseState>();
        }

        public override void Initiate()
        {
            base.Initiate();
            player = PlayerController.Instance;
            path = PathController.Instance;
            InitializeValues();

            // For example, MovementSpeed 2 with incrementor 0.5 at cycle 3 gives 3.5, capped at
            // MovementSpeedMax. Drift speed scales the same way.
            currMovementSpeed = MovementSpeed + GameManager.Instance.CurrentLevelCycle * MovementSpeedIncrementor;
            currMovementSpeed = currMovementSpeed > MovementSpeedMax ? MovementSpeedMax : currMovementSpeed;

            currDriftSpeed = DriftSpeed + GameManager.Instance.CurrentLevelCycle * DriftSpeedIncrementor;
            currDriftSpeed = currDriftSpeed > DriftSpeedMax ? DriftSpeedMax : currDriftSpeed;

            // The fire angle shrinks with the cycle instead, floored at FireAngleMin.
            currFireAngle = FireAngle - GameManager.Instance.CurrentLevelCycle * FireAngleDecrementor;
            currFireAngle = currFireAngle < FireAngleMin ? FireAngleMin : currFireAngle;
        }

        /// <summary>
        /// Undoes what DoDeath changed: re-enables the collider, restores the bathroom bug library,
        /// and returns to an inactive WaitPlayer.
        /// </summary>
        protected virtual void InitializeValues()
        {
            pastTime = 0.0f;
            boatmanState = BoatmanState.WaitPlayer;
            isStart = false;
            enemyActive = false;
            readyAttack = false;
            antCollider.enabled = true;
            driftDirection = Vector3.down;
            animator.Library = BathroomBugAnimation;
            animator.Play(animator.GetClipById(MoveAnimationclip));
            // Starts background music track 0 on every Initiate.
            EnemySoundHelper.PlayBackGroundMusic(0);
        }
    }
}
