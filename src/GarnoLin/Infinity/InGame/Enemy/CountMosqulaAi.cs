/*
 * Runs the boss fight as a state machine stepped in FixedUpdate while the boss is alive and
 * active. The sequence is a particle intro, growth, a laugh while waiting, and phase-one volleys
 * paced by a child timer. A laugh coroutine then leads to phase-two alternating wing arcs, a full
 * both-wing volley with a mosquito release, and a second laugh before phase one starts again.
 * TimerHelper, ResetCounters and isStart are shared by all states: each state runs its start block
 * while isStart is false, and a finished timer clears isStart and pastTime so the next state
 * starts fresh. Initiate scales durations and counts by level cycle, then InitializeNumerical
 * resets visuals and counters. DoDeath tears everything down and plays explosions before handing
 * the object back to its owner.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GarnoLin.Infinity.InGame.Utilities;
using GarnoLin.Infinity.InGame.Enemy;

using GarnoLin.Infinity.InGame.Player;

namespace GarnoLin.Infinity.InGame.Enemy
{

    public class CountMosqulaAi : SoldierAntBossEntity
    {
        /// <summary>
        /// Indices passed to BossSoundHelpers to choose a sound.
        /// </summary>
        private const int BothWingsFlapSound = 0;
        private const int GrowSound = 1;
        private const int LaughSound = 2;
        private const int LaughWingSound = 3;
        private const int LeftWingRightWing = 4;
        private const int Swarm = 5;

        /// <summary>
        /// Clip ids resolved through GetClipById on the animators.
        /// </summary>
        public int BothWingAnimationClip;
        public int CloseWingsAnimationClip;
        public int FireRightAnimationClip;
        public int FireLeftAnimationClip;
        public int GrowAnimationClip;
        public int LaughAnimationClip;
        public int LaughWingAnimationClip;
        public int LeftWingAnimationClip;
        public int RightWingAnimationClip;

        public float WaitPlayerTime;

        /// <summary>
        /// Each base value below has a curr copy that Initiate shifts by the level cycle and clamps
        /// to its Min or Max.
        /// </summary>
        public float LaughTime;
        protected float currLaughTime;
        public float LaughTimeDecrementor;
        public float LaughTimeMin;

        public float PhaseOneTime;
        protected float currPhaseOneTime;
        public float PhaseOneTimeIncrementor;
        public float PhaseOneTimeMax;

        public float PhaseOneShotInterval;
        protected float currPhaseOneShotInterval;
        public float PhaseOneShotIntervalDecrementor;
        public float PhaseOneShotIntervalMin;

        /// <summary>
        /// Cast to int and used as the middle weapon's bullet count.
        /// </summary>
        public float PhaseOneBulletClusterAmount;

        /// <summary>
        /// Compared against the integer shot counter, so a fractional value rounds up in effect:
        /// 2.5 allows shots at counts 0, 1 and 2.
        /// </summary>
        public float PhaseTwoArcCycleAmount;
        protected float currPhaseTwoArcCycleAmount;
        public float PhaseTwoShotInterval;
        public float PhaseTwoArcCycleIncrementor;
        public float PhaseTwoArcCycleMax;

        public float PhaseTwoFinalFireAngle;
        protected float currPhaseTwoFinalFireAngle;
        public float PhaseTwoFinalFireAngleDecrementor;
        public float PhaseTwoFinalFireAngleMin;

        public float WeaponRotationSpeed;

        public MosqulaWeaponRotationState LeftWeaponSystem;
        public MosqulaWeaponRotationState RightWeaponSystem;
        public WeaponSystem MiddleWeapon;
        public GameObject MiddleTarget;
        public ParticleSystem ParticleSystemObject;

        public tk2dSpriteAnimator AnimatorOne;
        public tk2dSpriteAnimator AnimatorTwo;
        public tk2dSpriteAnimator BoonAnimator;

        public BossSoundHelper BossSoundHelpers;

        private tk2dSprite bossSprite;
        private MosqulaTimerHelper periodTimeHelper;
        private MosqulaMosquitoProduceState mosquitoProduceState;
        private WeaponAuxiliaryTargetingSystems weaponAuxiliaryTargetingSystems;
        private MosqulaState mosqulaState;
        private bool animationFinish;
        /// <summary>
        /// Seconds accumulated by TimerHelper; every state shares it, so only one timer runs at a
        /// time.
        /// </summary>
        protected float pastTime;
        /// <summary>
        /// False on a state's first tick and set once that state's start-up work has run.
        /// </summary>
        protected bool isStart;
        private int shootNumber;
        private bool enemyActive;
        private bool waitingPlayersEnd;
        private PlayerController player;
        /// <summary>
        /// Alternates phase-two arcs between the wings, starting with the left.
        /// </summary>
        private bool firingleft = true;

        /// <summary>
        /// Gates this state machine and the controller's spring movement.
        /// </summary>
        public bool EnemySetActive
        {
            get { return enemyActive; }
            set { enemyActive = value; }
        }

        protected virtual void FixedUpdate()
        {
            if (IsAlive && EnemySetActive)
            {
                //Boss State Mechine
                switch (mosqulaState)
                {
                    // The particles started by InitializeNumerical play until WaitPlayerTime has
                    // passed.
                    case MosqulaState.ParticlePlay:
                        if (TimerHelper(WaitPlayerTime))
                        {
                            mosqulaState = MosqulaState.Grow;
                            BossSoundHelpers.Stop();
                        }
                        break;

                    //Grow animations and start them up.
                    case MosqulaState.Grow:
                        GrowHelper();
                        break;

                    //Wating player and try to attack player and start all things up
                    case MosqulaState.WaitingPlayer:
                        WaitingPlayerHelper();
                        break;

                    //Phase one, follows the player at a collum path and shoot the player
                    case MosqulaState.Phase1:
                        PhaseOneShootHelper();
                        break;
                    //Phase two, follows the player at a collum path, two wings forming out of bullets, fire the player, produce the bullets.
                    case MosqulaState.Phase2:
                        PhaseTwoHelper();
                        break;
                    // Only LaughStateHelper's coroutine leaves LaughState, so nothing runs here
                    // per tick.
                    case MosqulaState.LaughState:
                        break;

                    case MosqulaState.LaughState2:
                        LaughState2Helper();
                        break;

                    case MosqulaState.LaughFinishState:
                        LaughFinishHelper();
                        break;
                    case MosqulaState.Death:
                        break;
                }
            }
        }

        private void GrowHelper()
        {
            if (!isStart)
            {
                isStart = true;
                ParticleSystemObject.Stop();
                AnimatorOne.Play(AnimatorOne.GetClipById(GrowAnimationClip));
                BossSoundHelpers.Play(GrowSound);
            }
            // TimerHelper also clears isStart, so WaitingPlayer runs its own start block on the
            // next tick.
            if (TimerHelper(0.5f))
            {
                BossSoundHelpers.Stop();
                mosqulaState = MosqulaState.WaitingPlayer;
            }
        }

        private void WaitingPlayerHelper()
        {
            if (!isStart)
            {

                isStart = true;
                // InitializeNumerical turned the collider off, so the boss cannot be hit during
                // the particle and grow states.
                this.bossCollider2D.enabled = true;
                AnimatorOne.Play(AnimatorOne.GetClipById(LaughAnimationClip));
                BossSoundHelpers.LoopPlayBossSound(LaughSound);
            }

            if (TimerHelper(currLaughTime))
            {
                BossSoundHelpers.Stop();
                mosqulaState = MosqulaState.Phase1;
            }
        }

        private void LaughState2Helper()
        {
            // Timing waits until the both-wings clip from phase two has finished.
            if ((!AnimatorTwo.IsPlaying(AnimatorTwo.GetClipById(BothWingAnimationClip))))
            {
                if (!isStart)
                {
                    isStart = true;
                    BossSoundHelpers.LoopPlayBossSound(LaughWingSound);
                    AnimatorTwo.Play(AnimatorTwo.GetClipById(LaughWingAnimationClip));
                }
                if (TimerHelper(currLaughTime))
                {
                    BossSoundHelpers.Stop();
                    AnimatorTwo.Play(AnimatorTwo.GetClipById(CloseWingsAnimationClip));
                    mosqulaState = MosqulaState.LaughFinishState;
                }
            }
        }
        private void LaughFinishHelper()
        {
            if (!isStart)
            {
                isStart = true;
                AnimatorTwo.Play(AnimatorTwo.GetClipById(CloseWingsAnimationClip));
            }

            if (TimerHelper(0.3f))
            {
                mosqulaState = MosqulaState.Phase1;
            }
        }

        /// <summary>
        /// Runs up to its first yield inside StartCoroutine, so the switch to LaughState is
        /// immediate and phase one is not stepped again. After the wait, lastState + 1 relies on
        /// the enum order, so Phase1 leads to Phase2. ResetCounters at the end lets that state
        /// start fresh.
        /// </summary>
        private IEnumerator LaughStateHelper(MosqulaState lastState, int laughID)
        {
            mosqulaState = MosqulaState.LaughState;
            AnimatorOne.Play(AnimatorOne.GetClipById(laughID));
            yield return new WaitForSeconds(this.currLaughTime);
            AnimatorOne.Stop();
            BossSoundHelpers.Stop();
            bossSprite.SetSprite("grow/5");
            mosqulaState = lastState + 1;
            ResetCounters();
        }

        //Create Attacking cycle until timer happen or player dead.
        protected virtual void PhaseOneShootHelper()
        {
            AnimatorOne.gameObject.SetActive(true);
            AnimatorTwo.gameObject.SetActive(false);
            // The middle target is re-aimed every tick, before any shot.
            MiddleTarget.transform.position = weaponAuxiliaryTargetingSystems.MiddleWeaponHelper(player.transform, this.transform);
            if (!isStart)
            {
                isStart = true;
                // Restarted each time phase one is re-entered, because the preceding laugh states
                // clear isStart.
                periodTimeHelper.Play();
            }

            // Alarm is cleared here so each interval fires only once.
            if (periodTimeHelper.Alarm)
            {
                periodTimeHelper.Alarm = false;
                // Picks the firing clip by which side the player is on; an equal x counts as left.
                if ((player.transform.position.x - this.transform.position.x) > 0)
                {
                    AnimatorOne.Play(AnimatorOne.GetClipById(FireRightAnimationClip));
                }
                else
                {
                    AnimatorOne.Play(AnimatorOne.GetClipById(FireLeftAnimationClip));
                }
                MiddleWeapon.ShootWithCoolDown();
            }

            if (periodTimeHelper.Finished)
            {
                StartCoroutine(LaughStateHelper(MosqulaState.Phase1, LaughAnimationClip));
                BossSoundHelpers.LoopPlayBossSound(LaughSound);
            }
        }

        protected virtual void PhaseTwoHelper()
        {
            AnimatorOne.gameObject.SetActive(false);
            AnimatorTwo.gameObject.SetActive(true);
            if (shootNumber < currPhaseTwoArcCycleAmount)
            {
                // TimerHelper is evaluated first, so it still ticks on the opening shot, which
                // fires at once because shootNumber is 0. Its reset restarts the interval after
                // each shot.
                if (TimerHelper(this.PhaseTwoShotInterval) || shootNumber == 0)
                {

                    BossSoundHelpers.Play(LeftWingRightWing);
                    if (firingleft)
                    {
                        AnimatorTwo.Play(AnimatorTwo.GetClipById(LeftWingAnimationClip));
                        LeftWeaponSystem.CustomPlay(105, WeaponRotationSpeed, currPhaseTwoFinalFireAngle, 90, new Vector3(0, 0, -1));
                        firingleft = !firingleft;
                    }
                    else
                    {
                        AnimatorTwo.Play(AnimatorTwo.GetClipById(RightWingAnimationClip));
                        RightWeaponSystem.CustomPlay(105, WeaponRotationSpeed, currPhaseTwoFinalFireAngle, -90, new Vector3(0, 0, 1));
                        firingleft = !firingleft;
                    }
                    shootNumber++;
                }
            }


            // Once all arcs are out, TimerHelper is reached only here, so the finale waits one
            // more PhaseTwoShotInterval after the last arc.
            if (shootNumber >= currPhaseTwoArcCycleAmount && TimerHelper(this.PhaseTwoShotInterval))
            {
                AnimatorTwo.Play(AnimatorTwo.GetClipById(BothWingAnimationClip));
                BossSoundHelpers.Play(BothWingsFlapSound);
                mosquitoProduceState.SetMosquitoPostion();
                mosquitoProduceState.MosquitosActive();
                StartCoroutine(FireAllHelper());
                // Clearing the shot count lets the next visit to phase two fire immediately.
                shootNumber = 0;
                ResetCounters();
                mosqulaState = MosqulaState.LaughState2;
            }
        }

        /// <summary>
        /// Flasher and the child helpers are fetched here, before Initiate and InitializeNumerical
        /// use them.
        /// </summary>
        public void Awake()
        {
            base.Awake();
            Flasher = GetComponent<FlashOnHit>();
            this.player = PlayerController.Instance;

            bossSprite = AnimatorOne.GetComponent<tk2dSprite>();
            periodTimeHelper = GetComponentInChildren<MosqulaTimerHelper>();
            mosquitoProduceState = GetComponentInChildren<MosqulaMosquitoProduceState>();
            weaponAuxiliaryTargetingSystems = GetComponentInChildren<WeaponAuxiliaryTargetingSystems>();

        }

        public override void Initiate()
        {
            this.transform.localScale = this.FullScale;
            Flasher.Initiate();

            IsAlive = true;
            EnemySetActive = true;
            // Health, worth and every curr value change linearly with the level cycle and are then
            // clamped. For example, LaughTime 3, decrementor 0.5 and cycle 2 give 2, which is
            // raised to a LaughTimeMin of 2.5.
            CurrHealth = Health + (GameManager.Instance.CurrentLevelCycle*DifficultyLevelHealthIncrease);
            CurrWorth = Worth + (GameManager.Instance.CurrentLevelCycle * WorthValueIncrementor);

            currLaughTime = LaughTime - (GameManager.Instance.CurrentLevelCycle * LaughTimeDecrementor);
            currLaughTime = currLaughTime < LaughTimeMin ? LaughTimeMin : currLaughTime;

            currPhaseOneTime = PhaseOneTime + (GameManager.Instance.CurrentLevelCycle*PhaseOneTimeIncrementor);
            currPhaseOneTime = currPhaseOneTime > PhaseOneTimeMax ? PhaseOneTimeMax : currPhaseOneTime;

            currPhaseOneShotInterval = PhaseOneShotInterval - (GameManager.Instance.CurrentLevelCycle * PhaseOneShotIntervalDecrementor);
            currPhaseOneShotInterval = currPhaseOneShotInterval < PhaseOneShotIntervalMin ? PhaseOneShotIntervalMin : currPhaseOneShotInterval;

            currPhaseTwoArcCycleAmount = PhaseTwoArcCycleAmount + (GameManager.Instance.CurrentLevelCycle * PhaseTwoArcCycleIncrementor);
            currPhaseTwoArcCycleAmount = currPhaseTwoArcCycleAmount > PhaseTwoArcCycleMax ? PhaseTwoArcCycleMax : currPhaseTwoArcCycleAmount;

            currPhaseTwoFinalFireAngle = PhaseTwoFinalFireAngle - (GameManager.Instance.CurrentLevelCycle * PhaseTwoFinalFireAngleDecrementor);
            currPhaseTwoFinalFireAngle = currPhaseTwoFinalFireAngle < PhaseTwoFinalFireAngleMin ? PhaseTwoFinalFireAngleMin : currPhaseTwoFinalFireAngle;


            // InitializeNumerical below turns the collider off again, and it only comes back in
            // WaitingPlayer.
            this.bossCollider2D.enabled = true;

            this.InitializeNumerical();
        }

        protected virtual void InitializeNumerical()
        {
            AnimatorOne.gameObject.SetActive(true);
            AnimatorTwo.gameObject.SetActive(false);
            this.BoonAnimator.gameObject.SetActive(false);
            bossSprite.SetSprite("grow/0");
            AnimatorTwo.GetComponent<tk2dSprite>().SetSprite("left_wing/0");
            this.mosquitoProduceState.Production();
            this.MiddleWeapon.bulletCount = (int)PhaseOneBulletClusterAmount;
            this.ParticleSystemObject.Play();
            // Configures the phase-one timer with this cycle's total time and shot interval;
            // PhaseOneShootHelper starts it later.
            this.periodTimeHelper.Timing(this.currPhaseOneTime, this.currPhaseOneShotInterval);
            this.mosqulaState = MosqulaState.ParticlePlay;
            this.pastTime = 0;
            this.shootNumber = 0;
            this.bossCollider2D.enabled = false;
            this.animationFinish = false;
            this.isStart = false;
            this.waitingPlayersEnd = false;
            BossSoundHelpers.Play(Swarm);

        }

        /// <summary>
        /// Checks before adding, so the first call that sees pastTime at or above time returns
        /// true. For example, 0.5 seconds at 0.02-second steps needs 25 increments, so the result
        /// is true on roughly the 26th call. On success it resets pastTime and isStart for the
        /// caller's next state.
        /// </summary>
        protected virtual bool TimerHelper(float time)
        {
            if (pastTime >= time)
            {
                this.ResetCounters();
                return true;
            }
            pastTime += Time.fixedDeltaTime;
            return false;
        }

        protected virtual void ResetCounters()
        {
            isStart = false;
            pastTime = 0;
        }

        /// <summary>
        /// Waits about 0.1 seconds of physics steps before both wing systems sweep their full
        /// rotation.
        /// </summary>
        protected virtual IEnumerator FireAllHelper()
        {
            float waitTime = 0.1f;
            float addTime = 0;
            while (addTime <= waitTime)
            {
                addTime += Time.fixedDeltaTime;
                yield return new WaitForFixedUpdate();
            }

            LeftWeaponSystem.Play(LeftWeaponSystem.RotationAllAngle, WeaponRotationSpeed, currPhaseTwoFinalFireAngle);
            RightWeaponSystem.Play(LeftWeaponSystem.RotationAllAngle, WeaponRotationSpeed, currPhaseTwoFinalFireAngle);
        }

        public override IEnumerator DoDeath()
        {
            // DeathHelper stops every coroutine first, and the fade starts afterwards so it keeps
            // running.
            DeathHelper();
            this.bossCollider2D.enabled = false;
            StartCoroutine(Helpers.Fade(AnimatorTwo.Sprite, 1.0f, 0, 2.0f));
            Vector3 pos = Vector3.zero;
            float startTime = Time.time;
            bool isEndExpPlaying = false;
            // Spawns an explosion every 0.15 seconds for 2.5 seconds, about 17 in all, at random
            // offsets inside a unit sphere with z pinned to -0.15.
            while (Time.time - startTime < 2.5f)
            {
                //create explosions
                pos = UnityEngine.Random.insideUnitSphere;
                pos.z = -0.15f;

                var go = Instantiate(ExplosionPrefab);
                go.transform.parent = gameObject.transform;
                go.transform.localPosition = pos;

                //play audio
                if (Time.time - startTime < 1.2f)
                {
                    EnemySoundHelper.SecondaryExplosionAudioSource.clip = EnemySoundHelper.AudioClips[0];
                    EnemySoundHelper.SecondaryExplosionAudioSource.Play();
                }
                else if (!isEndExpPlaying)
                {
                    isEndExpPlaying = true;
                    EnemySoundHelper.SecondaryExplosionAudioSource.clip = EnemySoundHelper.AudioClips[1];
                    EnemySoundHelper.SecondaryExplosionAudioSource.Play();
                }

                yield return new WaitForSeconds(0.15f);
            }

            // Hands the object back to the owning controller once the explosions end.
            Owner.Dispose(gameObject);

            IsActive = false;
            enemyActive = false;
        }

        /// <summary>
        /// Stops states, animators, the timer, weapons, spawned mosquitoes and sounds. Clearing
        /// IsAlive halts FixedUpdate here and ends the controller's UpdateMidPoint loop.
        /// </summary>
        public virtual void DeathHelper()
        {
            IsAlive = false;
            IsActive = false;
            StopAllCoroutines();
            AnimatorOne.Stop();
            AnimatorTwo.Stop();
            AnimatorOne.gameObject.SetActive(false);
            AnimatorTwo.gameObject.SetActive(true);
            AnimatorTwo.GetComponent<tk2dSprite>().SetSprite("Die");
            periodTimeHelper.Stop();
            LeftWeaponSystem.Stop();
            RightWeaponSystem.Stop();
            mosquitoProduceState.DestoryAll();
            BossSoundHelpers.StopAllBossSound();
        }

        protected override void OnTriggerEnter2D(Collider2D other)
        {
            base.OnTriggerEnter2D(other);
        }

        protected override void OnCollisionEnter2D(Collision2D other)
        {
            base.OnCollisionEnter2D(other);
        }

        /// <summary>
        /// The empty body keeps the base exit handling from running for the boss.
        /// </summary>
        protected override void OnTriggerExit2D(Collider2D other)
        {
        }

        /// <summary>
        /// Order matters, because LaughStateHelper advances with lastState + 1.
        /// </summary>
        private enum MosqulaState
        {
            ParticlePlay,
            Grow,
            WaitingPlayer,
            Phase1,
            Phase2,
            LaughState,
            LaughState2,
            LaughFinishState,
            Death
        };
    }

}
