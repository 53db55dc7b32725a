/*
 * Drives a pooled worker bee. Initiate resets it, then FixedUpdate takes it through a short
 * straight drop and a curved chase until it is close enough vertically to the player. It then
 * plays a transition clip, fires one shot, pauses briefly and plays a die clip, after which Return
 * deactivates it for reuse. If damage empties its health, or a continue-after-death system event
 * arrives while it is active, DoDeath runs instead: it plays a splat and deactivates the bee 0.3 s
 * later.
 */
using UnityEngine;
using System.Collections;
using Assets.Utilities.MessageBus;
using static Assets.Utilities.MessageBus.Message;
using GarnoLin.Infinity.InGame.Player;

namespace GarnoLin.Infinity.InGame.Enemy {
    public class FalseQueenWorkerBee : FlyingEntityBase {
        /// <summary>
        /// Pause in seconds after the shot before the die clip starts.
        /// </summary>
        public const float WaitDeathTime = 0.1f;

        public int FlyAnimationclip;
        public int TransitionAnimationclip;
        public int ShootAnimationclip;
        public int DieAnimationclip;

        public float MovementSpeed;

        public float VerticalDistanceToPlayer;
        protected float pastTime;
        protected bool isStart = false;

        private WorkerBeeMoveState workerBeeMoveState;
        private WeaponSystem weaponSystem;
        private CurveMotionStateMachineState curveMotionStateMachineState;
        /// <summary>
        /// Length in seconds of the initial straight move before the curved chase.
        /// </summary>
        private float moveDownTime = 0.5f;
        private bool enemyActive = false;
        private bool readyAttack = false;

        private enum WorkerBeeState {
            MoveToBoss,
            MoveDown,
            ReadyAttack,
            Attack,
            Death,
            WaitingDeath
        }
        private WorkerBeeState workerBeeState= WorkerBeeState.MoveToBoss;

        public bool EnemySetActive {
            get { return enemyActive; }
            set { enemyActive = value; }
        }

        public override void Start() {
            base.Start();
            // Registered in Start and removed in OnDestroy, so the receiver survives pool
            // deactivation; MessageEvent checks activeSelf, so inactive pooled bees ignore the
            // message.
            MessageBus.Instance.AddReceiver(MessageType.SystemEvent, MessageEvent);
        }

        private void OnDestroy() {
            MessageBus.Instance.RemoveReceiver(MessageType.SystemEvent, MessageEvent);
        }

        private void MessageEvent(Message message) {
            if (message is ContinueAfterDeathMessage && gameObject.activeSelf) {
                StartCoroutine(DoDeath());
            }
        }

        /// <summary>
        /// The empty override keeps the base Update from running; all behaviour is in FixedUpdate.
        /// </summary>
        public override void Update() {

        }

        public virtual void FixedUpdate() {
            if (IsAlive && EnemySetActive) {
                switch (workerBeeState) {
                    case WorkerBeeState.MoveToBoss:
                        MoveToBossHelper();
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
                        if (TimerHelper(WaitDeathTime)) {
                            SelfDeathHelper();
                        }
                        break;

                    case WorkerBeeState.WaitingDeath:
                        WaitingDeathHelper();
                        break;
                }
            }
        }

        private void MoveToBossHelper() {
            if (!isStart) {
                isStart = true;
                // The move is given a large distance and is ended by the timer after moveDownTime.
                workerBeeMoveState.Play(0, 500, 0, MovementSpeed, Vector3.down);
            }

            if (TimerHelper(moveDownTime)) {
                workerBeeMoveState.Stop();
                workerBeeState = WorkerBeeState.MoveDown;
                ResetCounters();
            }
        }

        private void WaitingDeathHelper() {
            // isStart is false here because TimerHelper reset it when Death ended, so the bee is
            // returned as soon as the die clip stops.
            if (!anim.IsPlaying(anim.GetClipById(DieAnimationclip)) && !isStart) {
                Return();
            }
        }

        public override void Return() {
            // Leaves the object inactive, which is what GetWorkerBee looks for when reusing bees.
            DeathHelper();
            gameObject.SetActive(false);
        }

        private void SelfDeathHelper() {
            workerBeeMoveState.Stop();
            anim.Play(anim.GetClipById(DieAnimationclip));
            workerBeeState = WorkerBeeState.WaitingDeath;
        }

        private void MoveDownHelper() {
            if (!isStart) {
                isStart = true;
                readyAttack = true;
                curveMotionStateMachineState.Direction = Vector3.down;
                // The curve follows the player's transform until the vertical gap is under
                // VerticalDistanceToPlayer; e.g. with the bee at y 5, the player at y -3 and a
                // limit of 2, it keeps moving until the gap of 8 drops below 2.
                curveMotionStateMachineState.Play(PlayerController.Instance.transform);
            }

            if (System.Math.Abs(transform.position.y - PlayerController.Instance.transform.position.y) < VerticalDistanceToPlayer) {
                curveMotionStateMachineState.Stop();
                workerBeeState = WorkerBeeState.ReadyAttack;
                ResetCounters();
            }
        }

        private void ReadyAttackHelper() {
            if (!isStart) {
                isStart = true;
                // Slow drift along the curve state's current Direction while the transition clip
                // plays.
                workerBeeMoveState.Play(0, 1000, 0, 0.1f, curveMotionStateMachineState.Direction);
                anim.Play(anim.GetClipById(TransitionAnimationclip));
            }

            if (!anim.IsPlaying(anim.GetClipById(TransitionAnimationclip))) {
                ResetCounters();
                workerBeeState = WorkerBeeState.Attack;
            }
        }

        public override void Attack() {
            // Fires once on the first step, and the next step switches to Death; pastTime was
            // reset on entry, so Death's timer starts from zero.
            if (!isStart) {
                anim.Play(anim.GetClipById(ShootAnimationclip));
                isStart = true;
                weaponSystem.ShootWithCoolDown();
            }
            else {
                workerBeeState = WorkerBeeState.Death;
            }
        }

        protected override void TakeDamage(float dmg) {
            // At zero or below the bee dies; otherwise it plays the hit sound and flash.
            CurrHealth -= dmg;
            if (CurrHealth <= 0) {
                StartCoroutine(DoDeath());
            }
            else {
                EnemySoundHelper.PlayHitAudio();
                Flasher.OnHit();
            }
        }

        public void DeathHelper() {
            // Used by both Return and DoDeath: stops coroutines and both movers and clears the
            // flags, so FixedUpdate does nothing further.
            StopAllCoroutines();
            workerBeeMoveState.Stop();
            curveMotionStateMachineState.Stop();
            IsAlive = false;
            EnemySetActive = false;
            readyAttack = false;
            flyCollider2D.enabled = false;
            anim.Stop();
        }

        public override IEnumerator DoDeath() {
            // The IsAlive guard lets the death run only once, even if both damage and the system
            // message trigger it.
            if (IsAlive) {
                DeathHelper();
                EnemySoundHelper.RandomPlayDeath();
                // Started after DeathHelper's StopAllCoroutines, so it is not cancelled; it
                // deactivates the bee 0.3 s later whether or not the splat clip has finished.
                StartCoroutine(WaitDeath());
                anim.Play("splat");
                while (anim.IsPlaying("splat")) {
                    yield return new WaitForEndOfFrame();
                }
            }
        }

        private IEnumerator WaitDeath(){
            yield return new WaitForSeconds(0.3f);
            gameObject.SetActive(false);
        }

        public void OnDisable() {
            // Runs on every deactivation, whether by Return, WaitDeath or from outside, so a
            // reused bee starts with its collider off and its flags cleared.
            anim.Stop();
            flyCollider2D.enabled = false;
            enemyActive = false;
            readyAttack = false;
        }

        protected override void OnTriggerExit2D(Collider2D other) {

        }

        protected override void OnTriggerEnter2D(Collider2D other) {
            base.OnTriggerEnter2D(other);
        }

        protected virtual bool TimerHelper(float time) {
            // Returns true, resetting the counters, on the first call after pastTime reaches time;
            // e.g. WaitDeathTime 0.1 with a 0.02 step takes about five counting calls plus one.
            if (pastTime >= time) {
                ResetCounters();
                return true;
            }
            else {
                pastTime += Time.fixedDeltaTime;
                return false;
            }
        }

        protected virtual void ResetCounters() {
            isStart = false;
            pastTime = 0;
        }

        public void Awake() {
            base.Awake();
            workerBeeMoveState = GetComponentInChildren<WorkerBeeMoveState>();
            weaponSystem = GetComponentInChildren<WeaponSystem>();
            curveMotionStateMachineState = GetComponentInChildren<CurveMotionStateMachineState>();
        }

        public void Initiate(float health) {
            // Health is assigned before base.Initiate and CurrHealth is copied from it afterwards,
            // so the bee starts at the health passed in.
            Health = health;
            base.Initiate();
            CurrHealth = Health;
            InitializationValue();
        }

        protected virtual void InitializationValue() {
            pastTime = 0; 
            // Because bees are reused from the pool, the state machine, rotation, animation, speed
            // and weapon target are all reset here.
            workerBeeState = WorkerBeeState.MoveToBoss;
            isStart = false;
            enemyActive = true;
            readyAttack = false;
            transform.eulerAngles = Vector3.zero;
            anim.Play(anim.GetClipById(FlyAnimationclip));
            curveMotionStateMachineState.Speed = MovementSpeed;
            weaponSystem.target = PlayerController.Instance.transform;
        }
    }
}
