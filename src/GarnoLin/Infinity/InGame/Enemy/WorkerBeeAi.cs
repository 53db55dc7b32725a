/*
 * Runs one worker bee through a fixed-step life: it waits, descends, slows for a transition
 * animation, fires one shot, waits, then plays its die animation and returns itself. FixedUpdate
 * advances only while the bee is alive and EnemySetActive is set, which WorkerBeeController does
 * along with WaitPlayerTime from MoveDownTime. Timing uses TimerHelper, which also resets isStart
 * so that each state's setup runs on its first step. Unlike the wasp, the base Update runs only
 * while readyAttack is false, that is before the descent and after DoDeath.
 */
namespace GarnoLin.Infinity.InGame.Enemy
{
    using GarnoLin.Infinity.InGame.Player;
    using GarnoLin.Infinity.InGame.Utilities;
    using System.Collections;
    using UnityEngine;


    public class WorkerBeeAi : FlyingEntityBase
    {
        private enum WorkerBeeState
        {
            WaitPlayer,
            MoveDown,
            ReadyAttack,
            Attack,
            Death,
            WaitingDeath
        }

        public int FlyAnimationclip;
        public int TransitionAnimationclip;
        public int ShootAnimationclip;
		public int DieAnimationclip;

        public float WaitPlayerTime;

        protected float currMovementSpeed;
        public float MovementSpeed;
        public float MovementSpeedIncrementor;
        public float MovementSpeedMax;

        protected float currFireDelay;
        public float FireDelay;
        public float FireDelayDecrementor;
        public float FireDelayMin;

		public float WaitDeathTime;

        protected float pastTime;

        protected bool isStart;

        private WorkerBeeMoveState workerBeeMoveState;

        private WeaponSystem weaponSystem;

        private bool enemyActive;

        private bool readyAttack;

        private WorkerBeeState workerBeeState;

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

        /// <summary>
        /// readyAttack is set when the descent starts, which stops the base Update until DoDeath or
        /// the next Initiate.
        /// </summary>
        public override void Update()
        {
            if(!readyAttack)
            {
                base.Update();
            }
        }

        public virtual void FixedUpdate()
        {
            if (IsAlive && EnemySetActive)
            {
                switch (workerBeeState)
                {
                    case WorkerBeeState.WaitPlayer:
                        // WaitPlayerTime comes from the controller's MoveDownTime for this slot,
                        // so bees in one formation can start at different times.
                        if(TimerHelper(WaitPlayerTime))
                        {
                            workerBeeState = WorkerBeeState.MoveDown;
                        }
                        break;
                    case WorkerBeeState.MoveDown:
                        MoveDownHelper();
                        break;
                    case WorkerBeeState.ReadyAttack:
                        ReadyAttackHelper();
                        break;
                    case WorkerBeeState.Attack:
                        Attack();
                        break;
                    case WorkerBeeState.Death:
                        // Attack enters Death with isStart still true. TimerHelper clears it when
                        // WaitDeathTime is up, which WaitingDeathHelper needs.
                        if(TimerHelper(WaitDeathTime))
                        {
                            this.SelfDeathHelper();
                        }
                        break;
                    case WorkerBeeState.WaitingDeath:
                        this.WaitingDeathHelper();
                        break;
                }
            }
        }

        private void WaitingDeathHelper()
        {
            // The isStart guard makes sure the self-removal below runs only once, even if
            // FixedUpdate ticks again in the same state.
            if (!this.anim.IsPlaying(this.anim.GetClipById(this.DieAnimationclip)) && !isStart)
            {
				this.flyCollider2D.enabled = false;
                isStart = true;
                IsAlive = false;
                EnemySetActive = false;
                // Marking the bee dead first stops FixedUpdate before Return hands it back.
                this.Return();
            }
        }

        private void SelfDeathHelper()
        {
            this.workerBeeMoveState.Stop();
            this.anim.Play(this.anim.GetClipById(this.DieAnimationclip));
            // The bee stays in WaitingDeath until the die animation stops playing.
            workerBeeState = WorkerBeeState.WaitingDeath;
        }

        private void MoveDownHelper()
        {
            if(!isStart)
            {
                isStart = true;
                readyAttack = true;
                // The bee moves straight down at the level-scaled speed.
                this.workerBeeMoveState.Play(0f, 1000f, 0f, currMovementSpeed, Vector3.down);
            }

            // currFireDelay sets how long the descent lasts: with 0.8 the bee descends for about
            // 0.8 s of fixed steps.
            if(TimerHelper(currFireDelay))
            {
                workerBeeState = WorkerBeeState.ReadyAttack;
            }
        }

        private void ReadyAttackHelper()
        {
            if (!isStart)
            {
                isStart = true;
                // Slows almost to a stop while the transition animation plays.
                this.workerBeeMoveState.Play(0f, 1000f, 0f, 0.1f, Vector3.down);
                this.anim.Play(this.anim.GetClipById(this.TransitionAnimationclip));
            }

            // Attack starts once the transition clip has stopped; the reset lets Attack run its
            // one-shot setup.
            if(!this.anim.IsPlaying(this.anim.GetClipById(this.TransitionAnimationclip)))
            {
                this.ResetCounters();
                workerBeeState = WorkerBeeState.Attack;
            }
        }

        public override void Attack()
        {
            // First step: plays the shoot clip and fires once. The next step switches to Death, so
            // each bee shoots exactly once.
            if(!this.isStart)
            {
                this.anim.Play(anim.GetClipById(ShootAnimationclip));
                isStart = true;
                this.weaponSystem.ShootWithCoolDown();
            }
            else {
                this.workerBeeState = WorkerBeeState.Death;
            }
        }

        /// <summary>
        /// An outside death skips the WaitingDeath path. Clearing readyAttack lets the base Update
        /// run again before base.DoDeath.
        /// </summary>
        public override IEnumerator DoDeath()
        {
            StopAllCoroutines();
            this.workerBeeMoveState.Stop();
            IsAlive = false;
            EnemySetActive = false;

            this.readyAttack = false;
            this.flyCollider2D.enabled = false;
            this.anim.Stop();
            return base.DoDeath();
        }

        /// <summary>
        /// The check runs before the increment, so a time of 0 returns true on the first call. When
        /// the time is reached, the counters also reset.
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
            this.isStart = false;
            this.pastTime = 0f;
        }

        public void Awake()
        {
            base.Awake();
            this.workerBeeMoveState = GetComponentInChildren<WorkerBeeMoveState>();
            this.weaponSystem = GetComponentInChildren<WeaponSystem>();
        }

        public override void Initiate()
        {
            base.Initiate();
            this.InitializationValue();
            // Example: FireDelay 1 − cycle 2 × 0.3 = 0.4, which is raised to a FireDelayMin of 0.5
            // and then becomes the descent time.
            this.currFireDelay = this.FireDelay - GameManager.Instance.CurrentLevelCycle * this.FireDelayDecrementor;
            this.currFireDelay = this.currFireDelay < this.FireDelayMin ? this.FireDelayMin : this.currFireDelay;

            // Example: MovementSpeed 2 + cycle 3 × 0.5 = 3.5, which is capped at MovementSpeedMax.
            this.currMovementSpeed = this.MovementSpeed + GameManager.Instance.CurrentLevelCycle * this.MovementSpeedIncrementor;
            this.currMovementSpeed = this.currMovementSpeed > this.MovementSpeedMax ? this.MovementSpeedMax : this.currMovementSpeed;
        }

        protected virtual void InitializationValue()
        {
            this.pastTime = 0f;
            this.workerBeeState = WorkerBeeState.WaitPlayer;
            this.isStart = false;
            this.enemyActive = false;
            this.enemyActive = false;
            this.readyAttack = false;
            this.anim.Play(this.anim.GetClipById(this.FlyAnimationclip));
            EnemySoundHelper.PlayBackGroundMusic(0);

        }
    }
}
