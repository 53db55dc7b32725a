/*
 * Drives one bedbug through a FixedUpdate state machine once its owner activates it. The bedbug
 * waits WaitPlayerTime at zero scale, emerges from a hole, walks down while firing for a
 * level-scaled time, then digs back in. Emerging and digging each spawn a pooled cave that
 * BedbugScaleState grows. After a short delay they also start the ChangeSmallScaleState child,
 * with direction 1 to emerge and -1 to dig. The states share pastTime and isStart: each state's
 * setup runs once while isStart is false, and the exits clear it. Initiate resets everything and
 * derives the scaled timings, while DoDeath and Return stop movement, scaling and firing and
 * report to Owner.Dispose.
 */
using GarnoLin.Infinity.InGame.Utilities;
using System.Collections;
using UnityEngine;

namespace GarnoLin.Infinity.InGame.Enemy
{
    public class BedbugAi : AntEntity
    {
        /// <summary>
        /// Order matters here: AboveGroundHelper advances by adding one, which must land on
        /// DigHole.
        /// </summary>
        private enum BedbugState
        {
            WaitingPlayer,
            OutHole,
            AboveGround,
            DigHole,
            Death
        }

        /// <summary>
        /// Effect index passed to PlayEffects for the digging sound.
        /// </summary>
        private const int DigSound = 0;

        public GameObject Cave;
        public int BedbugDigAnimationclip;
        public int BedbugWalkAnimationClip;
        public float currVerticalMoveSpeed;
        public float VerticalMoveSpeed;
        public float MobileSpeedIncrementor;
        public float MobileSpeedMax;
        public float currAboveGroundTime;
        public float AboveGroundTime;
        public float AboveGroundIncrimentor;
        public float AboveGroundMax;
        public float currFiringSpeed;
        public float FiringSpeed;
        public float FireSpeedDecrementor;
        public float FireSpeedMin;

        public float YMobileDistance = 1000;
        public float ShrinkSpeed = 1.0f;
        public float EnlargeSpeed = 1.0f;
        public float WaitPlayerTime;

        private BedbugMoveState bedbugMoveState;
        private ChangeSmallScaleState scaleStateMachine;
        /// <summary>
        /// Seconds spent in the current timed state, advanced by Time.fixedDeltaTime and shared by
        /// all states.
        /// </summary>
        private float pastTime;
        private float antSize = 1;
        /// <summary>
        /// False on entering a state, so that state's one-time setup runs on its first tick.
        /// </summary>
        private bool isStart;
        private BedbugState bedbugstate;
        private bool bedbugActive;
        private WeaponSystem weaponSystem;
        private GameObject caveObject;
        private Rigidbody2D body;

        public void Awake()
        {
            base.Awake();
            body = GetComponent<Rigidbody2D>();
            weaponSystem = GetComponentInChildren<WeaponSystem>();
            bedbugMoveState = GetComponentInChildren<BedbugMoveState>();
            scaleStateMachine = GetComponentInChildren<ChangeSmallScaleState>();
        }

        public bool BedbugSetActive
        {
            get { return bedbugActive; }
            set { bedbugActive = value; }
        }

        void FixedUpdate()
        {
            // Nothing runs until the owner sets BedbugSetActive and the bug is alive.
            if (IsAlive && BedbugSetActive)
            {
                switch (bedbugstate)
                {
                    case BedbugState.WaitingPlayer:
                        WaitingPlayerHelper();
                        break;

                    case BedbugState.OutHole:
                        OutHoleHelper();
                        break;

                    case BedbugState.AboveGround:
                        AboveGroundHelper();
                        break;

                    case BedbugState.DigHole:
                        DigHoleHelper();
                        break;

                    case BedbugState.Death:
                        weaponSystem.autoFire = false;
                        bedbugMoveState.Stop();
                        break;
                }
            }
        }

        private void WaitingPlayerHelper()
        {
            // For example, WaitPlayerTime 1 with a 0.02 fixed step leaves the wait after about 50
            // ticks, with pastTime and isStart cleared for OutHole.
            if (pastTime >= WaitPlayerTime)
            {
                bedbugstate = BedbugState.OutHole;
                isStart = false;
                pastTime = 0;
            }
            else
            {
                if (!isStart)
                {
                    // The bug stays at zero scale for the whole wait.
                    transform.localScale = new Vector3(0, 0, 0);
                    isStart = true;
                }
                pastTime += Time.fixedDeltaTime;
            }
        }

        private void OutHoleHelper()
        {
            if (!isStart)
            {
                animator.Play(AnimationLibrary.GetClipById(BedbugDigAnimationclip));
                isStart = true;
                // Reset before the coroutines below start it again, because the exit check waits
                // on its Finished flag.
                scaleStateMachine.Reset();
                StartCoroutine(DigHole(EnlargeSpeed));
                // After half a second, starts the scale state with direction 1 at EnlargeSpeed.
                StartCoroutine(WaitingHole(EnlargeSpeed, 1.0f, 0.5f));
            }
            // Replays the dig effect whenever the NPC audio source falls idle, so it repeats for
            // the whole state.
            if (!EnemySoundHelper.NPCAudioSource.isPlaying)
            {
                EnemySoundHelper.PlayEffects(DigSound);
            }
            if (scaleStateMachine.Finished)
            {
                bedbugstate = BedbugState.AboveGround;
                isStart = false;
            }
        }

        void OnDisable()
        {
            // Disabling marks the bug dead and inactive and halts movement, scaling and firing, so
            // FixedUpdate does nothing.
            BedbugSetActive =false;
            IsAlive = false;
            bedbugMoveState.Stop();
            scaleStateMachine.Stop();
            weaponSystem.autoFire = false;
        }

        private void AboveGroundHelper()
        {
            if (pastTime >= currAboveGroundTime)
            {
                // Adds one to the state, moving from AboveGround to DigHole once
                // currAboveGroundTime has passed.
                bedbugstate = bedbugstate + 1;
                isStart = false;
                pastTime = 0;
            }
            else
            {
                if (!isStart)
                {
                    animator.Play(AnimationLibrary.GetClipById(BedbugWalkAnimationClip));
                    isStart = true;
                    weaponSystem.autoFire = true;
                    // Firing starts with the walk, which heads straight down for YMobileDistance
                    // at the level-scaled vertical speed.
                    bedbugMoveState.Play(0.0f, YMobileDistance, 0.0f, currVerticalMoveSpeed, new Vector3(0.0f, -1.0f, 0.0f));
                }

                pastTime += Time.fixedDeltaTime;
            }
        }

        private void DigHoleHelper()
        {
            if (!isStart)
            {
                // Digging holds the body still, stops walking and firing, and spawns a cave. After
                // 0.7 seconds it starts the scale state with direction -1 at ShrinkSpeed.
                body.isKinematic = true;
                animator.Play(AnimationLibrary.GetClipById(BedbugDigAnimationclip));
                isStart = true;
                weaponSystem.autoFire = false;
                bedbugMoveState.Stop();
                StartCoroutine(DigHole(EnlargeSpeed));
                StartCoroutine(WaitingHole(ShrinkSpeed,  -1.0f,0.7f));
            }
            if (!EnemySoundHelper.NPCAudioSource.isPlaying)
            {
                EnemySoundHelper.PlayEffects(DigSound);
            }
        }

        protected override void OnTriggerEnter2D(Collider2D other)
        {
            base.OnTriggerEnter2D(other);
        }

        protected override void OnCollisionEnter2D(Collision2D other)
        {
            if (IsAlive && bedbugActive)
            {
                
                // Obstacle, pitfall or water contact freezes the body. Only a bug that is above
                // ground switches to digging, so repeat hits don't restart the dig.
                if (other.gameObject.layer == obstacleLayer || other.gameObject.layer == pitfallLayer||other.gameObject.layer==waterLayer)
                {
                    body.isKinematic = true;

                    if (bedbugstate == BedbugState.AboveGround)
                    {
                        bedbugstate = BedbugState.DigHole;
                        isStart = false;
                    }
                }
                else if (other.gameObject.layer == playerLayer)
                {
                    // Touching the player applies 100 damage to this bug.
                    TakeDamage(100.0f);
                }
            }
        }

        protected override void OnTriggerExit2D(Collider2D other)
        {
            // Leaving a pitfall trigger returns the body to dynamic physics.
            if (other.gameObject.layer == pitfallLayer)
            {
                body.isKinematic = false;
            }
            base.OnTriggerExit2D(other);
        }

        IEnumerator DigHole(float enlargeSpeed)
        {
            yield return new WaitForEndOfFrame();
            // The cave goes under the bug's parent at the bug's position. It starts at zero scale
            // and grows with direction 1.
            caveObject = GameObjectManager.Instance.Get(Cave.GetComponent<DynamicEntityBase>().Id, transform.parent);
            caveObject.transform.localScale = new Vector3(0, 0, 0);
            caveObject.transform.position = transform.position;
            caveObject.GetComponent<BedbugScaleState>().Play(enlargeSpeed, 1.0f);
            yield return null;
        }

        IEnumerator WaitingHole(float changeSpeed,float changeDirection,float waitTime)
        {
            yield return new WaitForEndOfFrame();

            // A local counter that shadows the field, advanced by Time.deltaTime once per frame
            // until waitTime has passed.
            float pastTime = 0.0f;
            while (pastTime < waitTime)
            {
                pastTime += Time.deltaTime;
                yield return null;
            }
            scaleStateMachine.Play(changeSpeed, changeDirection);
            yield return null;
        }

        public override IEnumerator DoDeath()
        {
            // IsAlive is cleared below, so later calls skip the whole body.
            if (IsAlive)
            {
                bedbugMoveState.Stop();
                scaleStateMachine.Stop();
                StopAllCoroutines();
                weaponSystem.autoFire = false;

                StopAllCoroutines();
                bedbugstate = BedbugState.Death;
                bedbugActive = false;
                IsAlive = false;
                antCollider.enabled = false;
                EnemySoundHelper.RandomPlayDeath();

                // Pitfall deaths report at once. Projectile deaths first wait for the splat
                // animation, then call Owner.Dispose.
                switch (CauseOfDeath)
                {
                    case NpcCauseOfDeath.Pitfall:
                        break;

                    case NpcCauseOfDeath.Projectile:
                        yield return StartCoroutine(Utilities.Helpers.WaitOnAnimation(animator, "splat"));
                        break;
                }

                Owner.Dispose(gameObject);
            }
        }


        public override void Initiate()
        {
            base.Initiate();
            StopAllCoroutines();
            pastTime = 0.0f;
            isStart = false;
            BedbugSetActive = false;
            bedbugstate = BedbugState.WaitingPlayer;
            transform.localScale = new Vector3(0, 0, 0);
            weaponSystem.autoFire = false;
            body.isKinematic= true;
            // Scales with the level cycle. For example, AboveGroundTime 3 with incrementor 0.5 at
            // cycle 2 gives 4 seconds, capped at AboveGroundMax.
            currAboveGroundTime = AboveGroundTime + GameManager.Instance.CurrentLevelCycle * AboveGroundIncrimentor;
            currAboveGroundTime = currAboveGroundTime > AboveGroundMax ? AboveGroundMax : currAboveGroundTime;

            // Firing speed falls with the cycle instead: 1 minus 2 × 0.2 gives 0.6, floored at
            // FireSpeedMin, and the result is written to currentFireRate.
            currFiringSpeed = FiringSpeed - GameManager.Instance.CurrentLevelCycle * FireSpeedDecrementor;
            currFiringSpeed = currFiringSpeed < FireSpeedMin ? FireSpeedMin : currFiringSpeed;

            // Vertical speed grows with the cycle, capped at MobileSpeedMax.
            currVerticalMoveSpeed = VerticalMoveSpeed + GameManager.Instance.CurrentLevelCycle * MobileSpeedIncrementor;
            currVerticalMoveSpeed = currVerticalMoveSpeed > MobileSpeedMax ? MobileSpeedMax : currVerticalMoveSpeed;

            weaponSystem.currentFireRate = currFiringSpeed;
        }

        public override void Return()
        {
            // Shuts down like DoDeath but without the death sound, collider change or animation
            // wait, then reports to Owner.Dispose.
            bedbugActive = false;
            IsAlive = false;
            StopAllCoroutines();
            bedbugMoveState.Stop();
            scaleStateMachine.Stop();
            weaponSystem.autoFire = false;
            Owner.Dispose(gameObject);
        }
    }
}
