/*
 * Runs the False Queen boss as a state machine stepped in FixedUpdate, with coroutines finishing
 * animation and sound transitions. After WaitPlayerTime in WaitingPlayer it plays the summon
 * transition and resets the bee company; Phase1 waits for the bees to stop, then laughs and swings
 * in Phase1Walk. Damage taken after a bee activation message moves it through MoveToCenter and
 * TransitionState, which opens the company; PreparePhase2 then points and enters Phase2, where
 * worker bees are summoned on each timer alarm until the phase timer ends and the cycle returns to
 * WaitingPlayer. Awake must find the child helpers before Initiate scales all phase values by the
 * level cycle.
 */
namespace GarnoLin.Infinity.InGame.Enemy
{
    using System;
    using System.Collections;
    using Assets.Utilities.MessageBus;
    using UnityEngine;

    /// <summary>
    ///     This represents the False Queen boss enemy.
    /// </summary>
    public class BossFalseQueenAi : SoldierAntBossEntity
    {
        #region constants
        /// <summary>
        /// Sound indices passed to BossSoundHelpers; each transition sound is followed by its
        /// paired loop sound.
        /// </summary>
        private const int ClearSoildersLoop = 0;
        private const int ClearSoildersTransition = 1;
        private const int LaughLoop = 2;
        private const int PointLoop = 3;
        private const int PointTransition = 4;
        private const int SummonLoop = 5;
        private const int SummonTransition = 6;
        private const int WingFlapNovoc = 7;
        /// <summary>
        /// Per-shot time handed to the bee company in ResetSoldierBeeCompany.
        /// </summary>
        private const float OneShootTime = 0.5f;
        #endregion
        #region animation variables
        /// <summary>
        /// Clip ids resolved through the animator's GetClipById.
        /// </summary>
        public int ClearSoldiersloopAnimationClip;
        public int ClearSoldierstransitionAnimationClip;
        public int DeathAnimationClip;
        public int P1LaughLoopAnimationClip;
        public int P2pointLoopAnimationClip;
        public int PointTransitionAnimationClip;
        public int SummonTransitionAnimationClip;
        public int SummonloopAnimationClip;
        #endregion

        #region boss variables
        public float WaitPlayerTime;
        /// <summary>
        /// Phase1Walk, WaitAnimation and Death do nothing in FixedUpdate; only TakeDamage, a
        /// transition coroutine or DeathHelper moves the state out of them.
        /// </summary>
        private enum FalseQueenStates
        {
            WaitingPlayer,
            Phase1,
            Phase1Walk,
            MoveToCenter,
            TransitionState,
            PreparePhase2,
            Phase2,
            WaitAnimation,
            Death
        }
        /// <summary>
        /// Scaled in Initiate as base + level cycle × incrementor, capped at the max; e.g. 2 + 4 ×
        /// 0.5 = 4, capped to 3 if the max is 3.
        /// </summary>
        public float Phase1HorizontalMovementspeed;
        protected float currPhase1HorizontalMovementspeed;
        public float Phase1HorizontalMovementSpeedIncrementor;
        public float Phase1HorizontalMovementSpeedMax;

        /// <summary>
        /// Decreases with the level cycle and is floored at the minimum; the same floor pattern
        /// applies to Phase2Time and the summon frequency.
        /// </summary>
        public float Phase1BeeShotFireRate;
        protected float currPhase1BeeShotFireRate;
        public float Phase1BeeShotFireRateDecrementor;
        public float Phase1BeeShotFireRateMin;

        public float Phase1BeeBulletCount;
        protected float currPhase1BeeBulletCount;
        public float Phase1BeeBulletCountIncrementor;
        public float Phase1BeeBulletCountMax;

        /// <summary>
        /// Both bee HP values grow with the level cycle with no cap.
        /// </summary>
        public float Phase1BeeHP;
        protected float currPhase1BeeHP;
        public float Phase1BeeHPIncrementor;

        public float Phase2Time;
        protected float currPhase2Time;
        public float Phase2TimeDecrementor;
        public float Phase2TimeMin;

        public float Phase2BeeSummonFrequency;
        protected float currPhase2BeeSummonFrequency;
        public float Phase2BeeSummonFrequencyDecrementor;
        public float Phase2BeeSummonFrequencyMin;

        public float Phase2BeeHP;
        protected float currPhase2BeeHP;
        public float Phase2BeeHPIncrementor;
        #endregion
        /// <summary>
        /// Seconds counted by TimerHelper in fixed steps; cleared together with isStart by
        /// ResetCounters.
        /// </summary>
        protected float pastTime;
        protected bool isStart;
        /// <summary>
        /// Set by NpcEventProcessor and checked by TakeDamage to leave Phase1Walk; cleared when
        /// Phase2 ends.
        /// </summary>
        private bool lastRowBeeDeath;
        public BossSoundHelper BossSoundHelpers;
        private int shootNumber;
        private bool enemyActive;
        private EnemyMoveBaseState enemyMoveBaseState;
        private FalseQueenSwingState swingDicBaseState;
        private PhaseTimeBaseHelper phaseTimeBaseHelper;
        private FalseQueenSoldierBeeController falseQueenSoldierBeeController;
        private tk2dSpriteAnimator bossAnimator;
        /// <summary>
        /// Written both by the per-step helpers and by TransitionAnimationHelper when a transition
        /// clip ends.
        /// </summary>
        private FalseQueenStates falseQueenStates;
        /// <summary>
        /// Also read by the controller to decide whether to move the boss.
        /// </summary>
        public bool EnemySetActive
        {
            get { return this.enemyActive; }
            set { this.enemyActive = value; }
        }

        /// <summary>
        ///     Method is called every physics frame if the enemy is instatiated by the controller.
        /// </summary>
        protected virtual void FixedUpdate()
        {
            if (this.IsAlive && this.EnemySetActive)
            {
                switch (this.falseQueenStates)
                {
                    case FalseQueenStates.WaitingPlayer:
                        this.WaitingPlayerHelper();
                        break;
                    case FalseQueenStates.Phase1:
                        this.Phase1Helper();
                        break;
                    case FalseQueenStates.Phase1Walk:
                        break;
                    case FalseQueenStates.MoveToCenter:
                        this.MoveToCenter();
                        break;
                    case FalseQueenStates.TransitionState:
                        this.TransitionStateHelper();
                        break;
                    case FalseQueenStates.PreparePhase2:
                        this.PreparePhase2Helper();
                        break;
                    case FalseQueenStates.Phase2:
                        this.Phase2Helper();
                        break;
                    case FalseQueenStates.WaitAnimation:
                        break;
                    case FalseQueenStates.Death:
                        break;
                }
            }
        }

        private void WaitingPlayerHelper()
        {
            // TimerHelper resets pastTime when it fires, so the wait restarts from zero on each
            // return to WaitingPlayer.
            if (this.TimerHelper(this.WaitPlayerTime))
            {
                // The boss cannot be hit during the summon; WaitOpenCollider re-enables the
                // collider 3 seconds after the bees stop moving in Phase1.
                this.bossCollider2D.enabled = false;
                // WaitAnimation parks the state machine until TransitionAnimationHelper sets
                // Phase1 at the end of the summon clip.
                this.falseQueenStates = FalseQueenStates.WaitAnimation;
                this.BossSoundHelpers.Stop();
                base.StartCoroutine(this.TransitionAnimationHelper(this.SummonTransitionAnimationClip, this.SummonloopAnimationClip, FalseQueenStates.Phase1));
                base.StartCoroutine(this.TransitionSoundHelper(SummonTransition, SummonLoop));
                this.falseQueenSoldierBeeController.ResetSoldierBeeCompany(this.currPhase1BeeHP, this.currPhase1BeeBulletCount, this.currPhase1BeeShotFireRate, OneShootTime);
            }
        }

        public void Phase1Helper()
        {
            // Waits for the bee company to stop moving before the walk starts.
            if (!this.falseQueenSoldierBeeController.IsMoving)
            {
                this.BossSoundHelpers.Stop();
                base.StartCoroutine(this.WaitOpenCollider());
                this.bossAnimator.Play(this.bossAnimator.GetClipById(this.P1LaughLoopAnimationClip));
                this.BossSoundHelpers.LoopPlayBossSound(LaughLoop);
                this.swingDicBaseState.Play();
                // Phase1Walk has no per-step work; the swing state moves the boss until TakeDamage
                // switches to MoveToCenter.
                this.falseQueenStates = FalseQueenStates.Phase1Walk;
            }
        }

        private IEnumerator WaitOpenCollider()
        {
            yield return new WaitForSeconds(3f);
            this.bossCollider2D.enabled = true;
            yield break;
        }

        private void MoveToCenter()
        {
            // Only the horizontal offset to the parent, which Spawn makes the controller, is used:
            // its absolute value is the distance and its sign picks the unit direction.
            var dir = transform.parent.position - transform.position;
            var distance = Math.Abs(dir.x);
            if (dir.x > 0)
            {
                dir = Vector3.right;
            }
            else
            {
                dir = Vector3.left;
            }
            // Moves at three times the phase-1 speed, e.g. 2 becomes 6; the state changes at once
            // so the move is started only once.
            this.enemyMoveBaseState.Play(distance, 0, this.currPhase1HorizontalMovementspeed * 3, 0, dir);
            this.falseQueenStates = FalseQueenStates.TransitionState;
        }

        private void TransitionStateHelper()
        {
            // The swing stops and the company opens only after the move reports Finished.
            if (this.enemyMoveBaseState.Finished)
            {
                this.swingDicBaseState.Stop();
                this.BossSoundHelpers.Stop();
                base.StartCoroutine(
                    this.TransitionAnimationHelper(this.ClearSoldierstransitionAnimationClip, this.ClearSoldiersloopAnimationClip, FalseQueenStates.PreparePhase2));
                base.StartCoroutine(this.TransitionSoundHelper(ClearSoildersTransition, ClearSoildersLoop));
                this.falseQueenSoldierBeeController.SoldierBeeCompanyOpen();
                this.falseQueenStates = FalseQueenStates.WaitAnimation;
            }
        }

        private void Phase2Helper()
        {
            // isStart is cleared by ResetCounters when the point transition ends, so the phase
            // timer starts on the first Phase2 step.
            if (!this.isStart)
            {
                this.isStart = true;
                this.phaseTimeBaseHelper.Play(this.currPhase2Time, this.currPhase2BeeSummonFrequency);
            }
            // When the phase ends the flag is cleared and the cycle restarts at WaitingPlayer with
            // the same scaled values.
            if (this.phaseTimeBaseHelper.Finished)
            {
                this.ResetCounters();
                this.lastRowBeeDeath = false;
                this.falseQueenStates = FalseQueenStates.WaitingPlayer;
                this.bossAnimator.Play(this.bossAnimator.GetClipById(this.P1LaughLoopAnimationClip));
                this.BossSoundHelpers.LoopPlayBossSound(LaughLoop);
            }
            // Clearing the alarm here summons one worker bee per alarm.
            if (this.phaseTimeBaseHelper.Alarm)
            {
                this.phaseTimeBaseHelper.Alarm = false;
                this.falseQueenSoldierBeeController.GetWorkerBee(this.currPhase2BeeHP);
            }
        }

        private void PreparePhase2Helper()
        {
            // Waits for the bees to finish moving after SoldierBeeCompanyOpen before pointing.
            if (!this.falseQueenSoldierBeeController.IsMoving)
            {
                this.BossSoundHelpers.Stop();
                base.StartCoroutine(
                    this.TransitionAnimationHelper(this.PointTransitionAnimationClip, this.P2pointLoopAnimationClip, FalseQueenStates.Phase2));
                base.StartCoroutine(this.TransitionSoundHelper(PointTransition, PointLoop));
                this.falseQueenStates = FalseQueenStates.WaitAnimation;
            }
        }

        private IEnumerator TransitionAnimationHelper(int transitionClip, int loopClip, FalseQueenStates loopState)
        {
            this.bossAnimator.Play(this.bossAnimator.GetClipById(transitionClip));
            // Polls at the end of each frame until the transition clip stops playing.
            while (this.bossAnimator.IsPlaying(this.bossAnimator.GetClipById(transitionClip)))
            {
                yield return new WaitForEndOfFrame();
            }
            this.bossAnimator.Play(this.bossAnimator.GetClipById(loopClip));
            // Resets counters so the next state's timer starts from zero; DeathHelper's
            // StopAllCoroutines cancels this coroutine, so a death mid-transition keeps the Death
            // state.
            this.ResetCounters();
            this.falseQueenStates = loopState;
            yield break;
        }

        private IEnumerator TransitionSoundHelper(int transitionSound, int loopSound)
        {
            this.BossSoundHelpers.Play(transitionSound);
            // Waits on the boss audio source, then loops the paired sound.
            while (this.BossSoundHelpers.NPCAudioSource.isPlaying)
            {
                yield return new WaitForEndOfFrame();
            }
            this.BossSoundHelpers.LoopPlayBossSound(loopSound);
            yield break;
        }

        /// <summary>
        ///     Do the boss enemy death.
        /// </summary>
        /// <returns>IEnumerator</returns>
        public override IEnumerator DoDeath()
        {
            // DeathHelper stops all coroutines first, so the fade and explosion loop started here
            // are not cancelled by it.
            this.DeathHelper();
            this.EnemySetActive = true;
            this.bossAnimator.Play(this.bossAnimator.GetClipById(this.DeathAnimationClip));
            StartCoroutine(Utilities.Helpers.Fade(this.bossAnimator.Sprite, 1, 0, 2));
            Vector3 pos = Vector3.zero;
            float startTime = Time.time;
            bool isEndExpPlaying = false;
            // Spawns an explosion every 0.15 seconds for 2.5 seconds, about 17 in all; during the
            // first 1.2 seconds each one replays clip 0, after which clip 1 plays once.
            while (Time.time - startTime < 2.5f)
            {
                // A random point within a unit sphere around the boss, with z forced in front.
                pos = UnityEngine.Random.insideUnitSphere;
                pos.z = -0.15f; // Make visible in front (our z-order fixed at 0 :/)

                GameObject go = Instantiate(this.ExplosionPrefab);
                go.transform.parent = gameObject.transform;
                go.transform.localPosition = pos;

                if (Time.time - startTime < 1.2)
                {
                    this.EnemySoundHelper.SecondaryExplosionAudioSource.clip = this.EnemySoundHelper.AudioClips[0];
                    this.EnemySoundHelper.SecondaryExplosionAudioSource.Play();
                }
                else if (!isEndExpPlaying)
                {
                    isEndExpPlaying = true;
                    this.EnemySoundHelper.SecondaryExplosionAudioSource.clip = this.EnemySoundHelper.AudioClips[1];
                    this.EnemySoundHelper.SecondaryExplosionAudioSource.Play();
                }
                yield return new WaitForSeconds(0.15f);
            }
            this.EnemySetActive = false;
            // After the sequence the GameObject is handed to its owner's Dispose.
            this.Owner.Dispose(this.gameObject);
        }

        /// <summary>
        /// Tears down everything the state machine started: collider, state, flags, coroutines
        /// (including WaitOpenCollider, which would otherwise re-enable the collider), animation,
        /// bees, phase timer, movement and sound. Shared by DoDeath and Return.
        /// </summary>
        public virtual void DeathHelper()
        {
            this.bossCollider2D.enabled = false;
            this.falseQueenStates = FalseQueenStates.Death;
            this.IsAlive = false;
            this.IsActive = false;

            this.EnemySetActive = false;
            this.StopAllCoroutines();
            this.bossAnimator.Stop();
            this.falseQueenSoldierBeeController.HideAll();
            this.phaseTimeBaseHelper.Stop();
            this.enemyMoveBaseState.Stop();
            this.BossSoundHelpers.StopAllBossSound();
        }

        public override void Return()
        {
            this.DeathHelper();
            base.Return();
        }

        /// <summary>
        ///     Called when the enemy is loaded.
        /// </summary>
        public new void Awake()
        {
            base.Awake();
            // Helpers are looked up among child objects and cached for the state helpers.
            this.bossAnimator = base.GetComponentInChildren<tk2dSpriteAnimator>();
            this.falseQueenSoldierBeeController = base.GetComponentInChildren<FalseQueenSoldierBeeController>();
            this.swingDicBaseState = base.GetComponentInChildren<FalseQueenSwingState>();
            this.phaseTimeBaseHelper = base.GetComponentInChildren<PhaseTimeBaseHelper>();
            this.enemyMoveBaseState = base.GetComponentInChildren<EnemyMoveBaseState>();
        }

        /// <summary>
        ///     Unity Monobehaviour Start method.
        /// </summary>
        public override void Start()
        {
            base.Start();
            // Subscribes to NPC events for the bee activation messages; OnDestroy unsubscribes.
            MessageBus.Instance.AddReceiver(Message.MessageType.NpcEvent, this.NpcEventProcessor);
        }

        /// <summary>
        ///     Initialisation.
        /// </summary>
        public override void Initiate()
        {
            base.Initiate();
            // Health and worth grow linearly with the level cycle without a cap, e.g. 100 + 3 × 20
            // = 160.
            this.CurrHealth = this.Health + GameManager.Instance.CurrentLevelCycle * this.DifficultyLevelHealthIncrease;
            this.CurrWorth = this.Worth + GameManager.Instance.CurrentLevelCycle * this.WorthValueIncrementor;

            this.currPhase1HorizontalMovementspeed = this.Phase1HorizontalMovementspeed + GameManager.Instance.CurrentLevelCycle * this.Phase1HorizontalMovementSpeedIncrementor;
            this.currPhase1HorizontalMovementspeed = this.currPhase1HorizontalMovementspeed > this.Phase1HorizontalMovementSpeedMax ? this.Phase1HorizontalMovementSpeedMax : this.currPhase1HorizontalMovementspeed;

            this.currPhase1BeeShotFireRate = this.Phase1BeeShotFireRate - GameManager.Instance.CurrentLevelCycle * this.Phase1BeeShotFireRateDecrementor;
            this.currPhase1BeeShotFireRate = this.currPhase1BeeShotFireRate < this.Phase1BeeShotFireRateMin ? this.Phase1BeeShotFireRateMin : this.currPhase1BeeShotFireRate;

            this.currPhase1BeeBulletCount = this.Phase1BeeBulletCount + GameManager.Instance.CurrentLevelCycle * this.Phase1BeeBulletCountIncrementor;
            this.currPhase1BeeBulletCount = this.currPhase1BeeBulletCount > this.Phase1BeeBulletCountMax ? this.Phase1BeeBulletCountMax : this.currPhase1BeeBulletCount;

            this.currPhase1BeeHP = this.Phase1BeeHP + GameManager.Instance.CurrentLevelCycle * this.Phase1BeeHPIncrementor;


            this.currPhase2Time = this.Phase2Time - GameManager.Instance.CurrentLevelCycle * this.Phase2TimeDecrementor;
            this.currPhase2Time = this.currPhase2Time < this.Phase2TimeMin ? this.Phase2TimeMin : this.currPhase2Time;

            this.currPhase2BeeSummonFrequency = this.Phase2BeeSummonFrequency - GameManager.Instance.CurrentLevelCycle * this.Phase2BeeSummonFrequencyDecrementor;
            this.currPhase2BeeSummonFrequency = this.currPhase2BeeSummonFrequency < this.Phase2BeeSummonFrequencyMin ? this.Phase2BeeSummonFrequencyMin : this.currPhase2BeeSummonFrequency;

            this.currPhase2BeeHP = this.Phase2BeeHP + GameManager.Instance.CurrentLevelCycle * this.Phase2BeeHPIncrementor;



            this.bossAnimator.Play(this.bossAnimator.GetClipById(this.P1LaughLoopAnimationClip));
            this.BossSoundHelpers.LoopPlayBossSound(LaughLoop);
            this.BossSoundHelpers.PlayBossBackGroundSound();

            // Runs after the phase values are computed, so the swing speed receives the capped
            // phase-1 speed.
            this.InitializeNumerical();
        }

        protected virtual void InitializeNumerical()
        {
            this.IsAlive = true;
            this.EnemySetActive = true;

            // The collider ends disabled; only WaitOpenCollider turns it back on in Phase1.
            this.bossCollider2D.enabled = true;
            this.falseQueenStates = FalseQueenStates.WaitingPlayer;
            this.lastRowBeeDeath = false;
            this.ResetCounters();
            this.shootNumber = 0;
            this.bossCollider2D.enabled = false;
            this.swingDicBaseState.MovementSpeed = currPhase1HorizontalMovementspeed;
        }

        public void OnDestroy()
        {
            MessageBus.Instance.RemoveReceiver(Message.MessageType.NpcEvent, this.NpcEventProcessor);
        }

        private void NpcEventProcessor(Message message)
        {
            // Messages are ignored while the boss is inactive, so a bee dying after the boss's
            // death does not set the flag.
            if (this.EnemySetActive)
            {
                // Any FalseQueenSoldierBeeActiveMessage sets the flag; bees publish it when a bee
                // that is not in the last row dies.
                if (message is FalseQueenSoldierBeeActiveMessage)
                {
                    this.lastRowBeeDeath = true;
                }
            }
        }

        /// <summary>
        ///     Called when enemy takes damage.
        /// </summary>
        /// <param name="dmg">Damage value.</param>
        protected override void TakeDamage(float dmg)
        {
            base.TakeDamage(dmg);

            // Only damage taken in Phase1Walk after the flag is set starts the move to the centre;
            // elsewhere only the base damage handling runs.
            if (this.lastRowBeeDeath && this.falseQueenStates == FalseQueenStates.Phase1Walk)
            {
                this.falseQueenStates = FalseQueenStates.MoveToCenter;
            }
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
        /// Empty override, so leaving a trigger has no effect on the boss.
        /// </summary>
        protected override void OnTriggerExit2D(Collider2D other)
        {
        }

        /// <summary>
        /// Adds one fixed step per call and returns true on the call after pastTime reaches the
        /// time, resetting counters; with 1 second and a 0.02 step that is about the 51st call.
        /// </summary>
        protected virtual bool TimerHelper(float time)
        {
            if (this.pastTime >= time)
            {
                this.ResetCounters();
                return true;
            }
            else
            {
                this.pastTime += Time.fixedDeltaTime;
                return false;
            }
        }

        /// <summary>
        /// Shared by TimerHelper, the transition coroutine and Phase2Helper, so any of them
        /// restarts pastTime and isStart.
        /// </summary>
        protected virtual void ResetCounters()
        {
            this.isStart = false;
            this.pastTime = 0;
        }
    }
}
