/*
 * Drives one tick through a burrowing cycle in FixedUpdate: it waits hidden at zero scale, grows
 * out of a cave, walks downward while firing, then digs back in. States advance only while the
 * tick is alive and EnemySetActive is set, which its controller does on activation. Each state
 * uses isStart to run its setup on the first step and pastTime as a fixed-step timer, and both are
 * reset on every transition. Caves and the death bomb come from the object pool and are parented
 * to the tick's parent. Death and Return both report back through Owner.Dispose.
 */
namespace GarnoLin.Infinity.InGame.Enemy
{
    using System.Collections;
    using GarnoLin.Infinity.InGame.Player;
    using GarnoLin.Infinity.InGame.Utilities;

    using MoreLinq;

    using UnityEngine;

    public class TickAi : AntEntity
    {
        /// <summary>
        /// Order matters: AboveGroundHelper advances with tickState + 1, so DigHole must directly
        /// follow AboveGround.
        /// </summary>
        private enum TickState
        {
            WaitingPlayer,
            OutHole,
            AboveGround,
            DigHole,
            Death,
        }

        private const int DigSound = 0;

        public GameObject Cave;
        public GameObject TickBomb;
        public int DigAnimationclip;
        public int WalkAnimationClip;

        /// <summary>
        /// Each curr value is its base value adjusted by the level cycle and then clamped in
        /// Initiate.
        /// </summary>
        protected float currVerticalMoveSpeed;
        public float VerticalMoveSpeed;
        public float MobileSpeedIncrementor;
        public float MobileSpeedMax;

        protected float currAboveGroundTime;
        public float AboveGroundTime;
        public float AboveGroundIncrimentor;
        public float AboveGroundMax;

        protected float currFiringSpeed;
        public float FiringSpeed;
        public float FireSpeedDecrementor;
        public float FireSpeedMin;

        public float WaitPlayerTime;

        public float YMobileDistance = 1000f;

        public float ShrinkSpeed = 1f;

        public float EnlargeSpeed = 1f;

        private float antSize = 1f;

        private EnemyMoveBaseState moveState;

        private ChangeSmallScaleState scaleStateMachine;

        private WeaponSystem weaponSystem;

        /// <summary>
        /// Fixed-step timer shared by WaitingPlayer and AboveGround; each of their transitions sets
        /// it back to 0.
        /// </summary>
        private float pastTime;

        /// <summary>
        /// True once the current state has run its one-time setup; it is cleared whenever the state
        /// changes.
        /// </summary>
        private bool isStart;

        private TickState tickState;
        private bool enemyActive;
        private GameObject caveObject;
        private Rigidbody2D body;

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

        public void Awake()
        {
            base.Awake();
            moveState = GetComponentInChildren<EnemyMoveBaseState>();
            scaleStateMachine = GetComponentInChildren<ChangeSmallScaleState>();
            weaponSystem = GetComponentInChildren<WeaponSystem>();
            body = GetComponent<Rigidbody2D>();
        }

        private void FixedUpdate()
        {
            // A dead or not yet activated tick does nothing, so a pooled tick stays frozen until
            // its controller activates it.
            if (IsAlive && EnemySetActive)
            {
                switch (tickState)
                {
                    case TickState.WaitingPlayer:
                        WaitingPlayerHelper();
                        break;
                    case TickState.OutHole:
                        OutHoleHelper();
                        break;
                    case TickState.AboveGround:
                        AboveGroundHelper();
                        break;
                    case TickState.DigHole:
                        DigHoleHelper();
                        break;
                    case TickState.Death:
                        weaponSystem.autoFire = false;
                        moveState.Stop();
                        break;
                    default:
                        break;
                }
            }
        }

        private void WaitingPlayerHelper()
        {
            // The check runs before the increment. With WaitPlayerTime 1 and a fixed step of 0.02,
            // the state changes after about 50 steps.
            if(pastTime >= WaitPlayerTime)
            {
                tickState = TickState.OutHole;
                isStart = false;
                pastTime = 0f;
            }
            else
            {
                if (!isStart)
                {
                    // The tick stays invisible at zero scale until it emerges.
                    transform.localScale = new Vector3(0f, 0f, 0f);
                    isStart = true;
                }
                pastTime += Time.fixedDeltaTime;
            }
        }

        private void OutHoleHelper()
        {
            if (!isStart)
            {
                animator.Play(AnimationLibrary.GetClipById(DigAnimationclip));
                isStart = true;
                scaleStateMachine.Reset();
                // The cave appears at the end of the frame, and the tick starts growing (direction
                // 1) 0.5 s later.
                StartCoroutine(DigHole(EnlargeSpeed));

                StartCoroutine(WaitingHole(EnlargeSpeed, 1f, 0.5f));
            }
            // The dig sound is restarted whenever the audio source falls silent, so it loops for
            // as long as the state lasts.
            if(!EnemySoundHelper.NPCAudioSource.isPlaying)
            {
                EnemySoundHelper.PlayEffects(DigSound);
            }

            // The tick only goes above ground once its grow animation on the scale state has
            // finished.
            if (scaleStateMachine.Finished)
            {
                tickState = TickState.AboveGround;
                isStart = false;
            }
        }

        private void OnDisable()
        {
            // Clears the activity flags and stops motion, scaling and firing, so a disabled pooled
            // tick stays inert.
            EnemySetActive = false;
            IsAlive = false;
            moveState.Stop();
            scaleStateMachine.Stop();
            weaponSystem.autoFire = false;
        }

        private void AboveGroundHelper()
        {
            if(pastTime >= currAboveGroundTime)
            {
                // Relies on the enum order to move from AboveGround to DigHole.
                tickState = tickState + 1;
                isStart = false;
                pastTime = 0f;
            }
            else
            {
                if (!isStart)
                {
                    animator.Play(AnimationLibrary.GetClipById(WalkAnimationClip));
                    isStart = true;
                    weaponSystem.autoFire = true;
                    // Starts walking downward with the weapon firing, passing the level-scaled
                    // currVerticalMoveSpeed and YMobileDistance to moveState.
                    moveState.Play(0f, YMobileDistance, 0f, currVerticalMoveSpeed, new Vector3(0f, -1f, 0f));
                }
                pastTime += Time.fixedDeltaTime;
            }
        }

        private void DigHoleHelper()
        {
            if (!isStart)
            {
                // The body turns kinematic and motion stops, so the tick digs in place.
                body.isKinematic = true;
                animator.Play(AnimationLibrary.GetClipById(DigAnimationclip));
                isStart = true;
                weaponSystem.autoFire = false;
                moveState.Stop();
                StartCoroutine(DigHole(EnlargeSpeed));

                // A new cave grows, and 0.7 s later the tick shrinks (direction -1) at
                // ShrinkSpeed.
                StartCoroutine(WaitingHole(ShrinkSpeed, -1f, 0.7f));
            }
            if (!EnemySoundHelper.NPCAudioSource.isPlaying)
            {
                EnemySoundHelper.PlayEffects(DigSound);
            }
        }

        protected override void OnCollisionEnter2D(Collision2D other)
        {
            if (IsAlive && enemyActive)
            {
                if (other.gameObject.layer == obstacleLayer || other.gameObject.layer == pitfallLayer || other.gameObject.layer == waterLayer)
                {
                    // Hitting an obstacle, pitfall or water makes the body kinematic, and a
                    // walking tick switches to digging.
                    body.isKinematic = true;
                    if (tickState == TickState.AboveGround)
                    {
                        tickState = TickState.DigHole;
                        isStart = false;
                    }
                }
                else if(other.gameObject.layer == playerLayer)
                {
                    // Touching the player damages the tick itself.
                    TakeDamage(100f);
                }
            }
        }

        protected override void OnTriggerExit2D(Collider2D other)
        {
            if(other.gameObject.layer == pitfallLayer)
            {
                // Leaving a pitfall's trigger turns physics back on for the body.
                body.isKinematic = false;
            }
            base.OnTriggerExit2D(other);
        }

        private IEnumerator DigHole(float enlargeSpeed)
        {
            yield return new WaitForEndOfFrame();
            // The cave is parented to the tick's parent, which is its controller, so the
            // controller's Return can destroy it.
            caveObject = GameObjectManager.Instance.Get(this.Cave.GetComponent<DynamicEntityBase>().Id, this.transform.parent);
            caveObject.transform.localScale = new Vector3(0f, 0f, 0f);
            caveObject.transform.position = this.transform.position;
            caveObject.GetComponent<BedbugScaleState>().Play(enlargeSpeed, 1f);
            yield return null;
        }

        private IEnumerator WaitingHole(float changeSpeed, float changeDirection, float waitTime)
        {
            yield return new WaitForEndOfFrame();
            // This local pastTime shadows the field, so the wait does not disturb the state timer.
            // It counts frame time, not fixed steps.
            var pastTime = 0f;
            while (pastTime < waitTime)
            {
                pastTime += Time.deltaTime;
                yield return null;
            }
            this.scaleStateMachine.Play(changeSpeed, changeDirection);
            yield return null;
        }

        public override IEnumerator DoDeath()
        {
            // The IsAlive guard makes a second call do nothing, so only one bomb spawns and
            // Dispose runs only once.
            if (IsAlive)
            {
                moveState.Stop();
                scaleStateMachine.Stop();
                weaponSystem.autoFire = false;
                StopAllCoroutines();
                tickState = TickState.Death;
                EnemySetActive = false;
                IsAlive = false;
                // The bomb is taken from the pool at the tick's position but stays inactive until
                // the optional splat animation has ended.
                GameObject bomb = GameObjectManager.Instance.Get(this.TickBomb.GetComponent<DynamicEntityBase>().Id, this.transform.parent);
                bomb.transform.position = this.transform.position;
                tk2dSpriteAnimator anim = GetComponentInChildren<tk2dSpriteAnimator>();
                GetComponent<Collider2D>().enabled = false;
                EnemySoundHelper.RandomPlayDeath();

                // Only a projectile death waits for the splat animation before the bomb appears.
                if (this.CauseOfDeath == NpcCauseOfDeath.Projectile)
                {
                    yield return StartCoroutine(Helpers.WaitOnAnimation(anim, "splat", null));
                }
                bomb.SetActive(true);
                this.Owner.Dispose(this.gameObject);
            }
        }

        public override void Initiate()
        {
            base.Initiate();
            StopAllCoroutines();
            pastTime = 0f;
            isStart = false;
            EnemySetActive = false;
            tickState = TickState.WaitingPlayer;
            transform.localScale = new Vector3(0f, 0f, 0f);
            weaponSystem.autoFire = false;
            body.isKinematic = true;

            // Example: AboveGroundTime 3 + cycle 2 × 0.5 = 4, which is clamped to an
            // AboveGroundMax of 3.5.
            currAboveGroundTime = AboveGroundTime + GameManager.Instance.CurrentLevelCycle * AboveGroundIncrimentor;
            currAboveGroundTime = currAboveGroundTime > AboveGroundMax ? AboveGroundMax : currAboveGroundTime;

            // Example: FiringSpeed 1 − cycle 3 × 0.2 = 0.4, which is raised to a FireSpeedMin of
            // 0.5 before it becomes the weapon's fire rate.
            currFiringSpeed = FiringSpeed - GameManager.Instance.CurrentLevelCycle * FireSpeedDecrementor;
            currFiringSpeed = currFiringSpeed < FireSpeedMin ? FireSpeedMin : currFiringSpeed;

            currVerticalMoveSpeed = VerticalMoveSpeed + GameManager.Instance.CurrentLevelCycle * MobileSpeedIncrementor;
            currVerticalMoveSpeed = currVerticalMoveSpeed > MobileSpeedMax ? MobileSpeedMax : currVerticalMoveSpeed;

            weaponSystem.currentFireRate = currFiringSpeed;
        }

        /// <summary>
        /// Unlike DoDeath, this stops the tick and hands it back to the owner without spawning a
        /// bomb or playing a sound.
        /// </summary>
        public override void Return()
        {
            EnemySetActive = false;
            IsAlive = false;
            StopAllCoroutines();
            moveState.Stop();
            scaleStateMachine.Stop();
            weaponSystem.autoFire = false;
            this.Owner.Dispose(this.gameObject);
        }
    }
}
