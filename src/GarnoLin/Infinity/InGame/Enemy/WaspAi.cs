/*
 * Runs one wasp through a fixed-step sequence: it waits, hovers toward the player while firing,
 * curves toward the player, then lunges along its last curve direction. FixedUpdate advances only
 * while the wasp is alive and EnemySetActive is set, which WaspController does together with
 * HoverTime. TimerHelper both times a state and, by resetting isStart and pastTime when it fires,
 * arms the next state's one-time setup. The readyAttack flag gates the base Update: it is cleared
 * while hovering and set again on setup and on death.
 */
namespace GarnoLin.Infinity.InGame.Enemy
{
    using GarnoLin.Infinity.InGame.Player;
    using GarnoLin.Infinity.InGame.Utilities;
    using System.Collections;
    using UnityEngine;


    public class WaspAi : FlyingEntityBase
    {
        private enum WaspStates
        {
            WaitPlayer,
            Hover,
            ReadyAttack,
            Attack
        }

        public int FlyAnimationclip;

        public int WaspDiveAnimationclip;

        public float WaitPlayerTime;

        public float MovementSpeed;

        public float LungeSpeed;

        protected float currLungeSpeed;
        public float LungeSpeedIncrementor;
        public float LungeSpeedMax;

        public float HoverTime;

        public float ReadyAttackTime;

        protected float currFireDelay;
        public float FireDelay;
        public float FireDelayDecrementor;
        public float FireDelayMin;

        protected float pastTime;

        protected bool isStart;

        private EnemyMoveBaseState waspMoveState;

        private WeaponSystem weaponSystem;

        private bool enemyActive;

        private bool readyAttack;

        private WaspStates waspState;
        private Vector3 moveDirection;
        private WaspCurveMotionState waspCurveMotionState;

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
        /// The base Update runs only while readyAttack is true, so it is paused during the hover.
        /// </summary>
        public override void Update()
        {
            if (readyAttack)
            {
                base.Update();
            }
        }

        public virtual void FixedUpdate()
        {
            if (IsAlive && EnemySetActive)
            {
                switch (waspState)
                {
                    case WaspStates.WaitPlayer:
                        if (TimerHelper(WaitPlayerTime))
                        {
                            waspState = WaspStates.Hover;
                        }
                        break;
                    case WaspStates.Hover:
                        HoverHelper();
                        break;
                    case WaspStates.ReadyAttack:
                        ReadyAttackHelper();
                        break;
                    // Attack has no per-step work, because the lunge movement was already started
                    // when ReadyAttack ended.
                    case WaspStates.Attack:
                        break;
                }
            }
        }

        public void HoverHelper()
        {
            if (!isStart)
            {
                isStart = true;
                this.weaponSystem.autoFire = true;
                readyAttack = false;
                // The coroutine completes on its first step, so the movement starts at once.
                this.StartCoroutine(this.GetPlayerDirection());
            }

            if (TimerHelper(this.HoverTime))
            {
                // This stops the hover movement and firing before the wasp starts curving toward
                // the player.
                StopAllCoroutines();
                this.waspMoveState.Stop();
                this.weaponSystem.autoFire = false;
                ResetCounters();
                this.waspState = WaspStates.ReadyAttack;
            }
        }

        public IEnumerator GetPlayerDirection()
        {
            this.moveDirection = (PlayerController.Instance.transform.position - this.transform.position).normalized;
            float distanceX = System.Math.Abs(this.transform.position.x - PlayerController.Instance.transform.position.x);
            // The horizontal travel is random between half and double the x gap to the player; a
            // gap of 4 gives a value from 2 to 8.
            this.waspMoveState.Play(UnityEngine.Random.Range(distanceX / 2f, distanceX * 2f), 0f, MovementSpeed, 0f, moveDirection);

            yield break;
        }

        private void ReadyAttackHelper()
        {
            if (!isStart)
            {
                isStart = true;
                // The curve starts pointing down and is then bent toward the player on each step.
                waspCurveMotionState.Direction = Vector3.down;
                this.waspCurveMotionState.Play(PlayerController.Instance.transform);
            }

            if (TimerHelper(this.ReadyAttackTime))
            {
                // The collider moves down to match the dive sprite, and DeathHelper and
                // InitializeValues set it back to zero.
                this.flyCollider2D.offset = new Vector2(0, -1.4f);
                this.anim.Play(this.anim.GetClipById(this.WaspDiveAnimationclip));
                // The lunge continues along the curve's last Direction at currLungeSpeed on both
                // axes.
                this.waspMoveState.Play(500f, 500f, currLungeSpeed, currLungeSpeed, waspCurveMotionState.Direction);
                this.waspCurveMotionState.Stop();
                this.waspState = WaspStates.Attack;
            }
        }

        public override void Attack()
        {
            // Do nothing
        }

        public override IEnumerator DoDeath()
        {
            this.DeathHelper();
            return base.DoDeath();
        }

        public override void Return()
        {
            this.DeathHelper();
            base.Return();
        }

        /// <summary>
        /// Shared by DoDeath and Return. It stops motion, firing and curving, disables the collider
        /// and sets readyAttack back to true.
        /// </summary>
        public void DeathHelper()
        {
            StopAllCoroutines();
            this.waspMoveState.Stop();
            this.weaponSystem.autoFire = false;
            this.waspCurveMotionState.Stop();
            EnemySetActive = false;
            this.readyAttack = true;
            this.flyCollider2D.offset = Vector2.zero;
            this.flyCollider2D.enabled = false;
            this.anim.Stop();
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
            waspMoveState = GetComponentInChildren<EnemyMoveBaseState>();
            weaponSystem = GetComponentInChildren<WeaponSystem>();
            waspCurveMotionState = GetComponentInChildren<WaspCurveMotionState>();
        }

        public override void Initiate()
        {
            base.Initiate();

            // Example: FireDelay 1 − cycle 2 × 0.3 = 0.4, which is raised to a FireDelayMin of
            // 0.5.
            this.currFireDelay = this.FireDelay - GameManager.Instance.CurrentLevelCycle * this.FireDelayDecrementor;
            this.currFireDelay = this.currFireDelay < this.FireDelayMin ? this.FireDelayMin : this.currFireDelay;

            this.currLungeSpeed = this.LungeSpeed + GameManager.Instance.CurrentLevelCycle * this.LungeSpeedIncrementor;
            this.currLungeSpeed = this.currLungeSpeed > this.LungeSpeedMax ? this.LungeSpeedMax : this.currLungeSpeed;

            // Runs last because it copies currFireDelay into the weapon's fire rate.
            InitializeValues();
        }

        protected virtual void InitializeValues()
        {
            this.pastTime = 0f;
            this.waspState = WaspStates.WaitPlayer;
            this.isStart = false;
            this.enemyActive = false;
            this.weaponSystem.autoFire = false;
            this.weaponSystem.currentFireRate = currFireDelay;
            this.readyAttack = true;
            this.flyCollider2D.enabled = true;
            this.flyCollider2D.offset = Vector2.zero;
            this.anim.Play(this.anim.GetClipById(this.FlyAnimationclip));
        }
    }
}
