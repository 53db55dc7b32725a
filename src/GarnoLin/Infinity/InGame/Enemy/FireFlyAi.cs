/*
 * Drives one firefly through a timed sequence in FixedUpdate. It waits WaitPlayerTime after its
 * controller switches it on, fires on autoFire for FireStageTime, then curves downward toward the
 * player, and once low enough relative to the player it hands off to a straight move and stops
 * thinking. One counter, pastTime, serves every timed state through TimerHelper, which resets it
 * and isStart whenever a timer completes. Initiate scales fire delay and speed with the level
 * cycle and then resets all state, and DeathHelper shuts every movement and weapon part down for
 * both death and return.
 */
using System.Collections;
using GarnoLin.Infinity.InGame.Player;
using GarnoLin.Infinity.InGame.Utilities;
using UnityEngine;


namespace GarnoLin.Infinity.InGame.Enemy
{
    public class FireFlyAi : FlyingEntityBase
    {
        #region FireFly States enum
        private enum FireFlyStates
        {
            WaitPlayer, Attack, MoveDown, Death
        }
        #endregion

        #region Animation specific enums
        public int FlyAnimationclip;
        public int FlightTiltAnimationclip;
        #endregion

        #region WaitPlayer state specific variables
        public float WaitPlayerTime;
        #endregion

        #region Movment state specific variables
        /// <summary>
        /// Speed for this life: MovementSpeed raised by the level cycle and capped at
        /// MovementSpeedMax in Initiate.
        /// </summary>
        protected float currMovementSpeed;
        public float MovementSpeed;
        public float MovementSpeedIncrementor;
        public float MovementSpeedMax;
        #endregion

        #region Attack state specific variables
        /// <summary>
        /// Fire delay for this life, lowered by the level cycle and floored at FireDelayMin in
        /// Initiate.
        /// </summary>
        protected float currFireDelay;
        public float FireDelay;
        public float FireDelayDecrementor;
        public float FireDelayMin;
        public float SeekStrength;
        #endregion

        #region MoveDown state specific variables
        public float OffTrackVertical;
        #endregion

        #region FireSTage control variables
        public float FireStageTime;
        #endregion

        /// <summary>
        /// Shared by all timed states; only TimerHelper advances it.
        /// </summary>
        protected float pastTime = 0;
        protected bool isStart = false;

        private FireFlyStates fireFlyState;

        private EnemyMoveBaseState enemyMoveBaseState;
        private CurveMotionStateMachineState curveMotionStateMachineState;
        private WeaponSystem weaponSystem;

        private PlayerController player;

        public bool EnemySetActive
        {
            get { return enemyActive; }
            set { enemyActive = value; }
        }

        private bool enemyActive;
        /// <summary>
        /// True from the start of the dive; while set, base.Update is skipped every frame.
        /// </summary>
        private bool moveDown;

        #region Unity defined methods
        public override void Update()
        {
            //Allows the autofire to fire on the fireFlyController
            if (!moveDown)
            {
                base.Update();
            }
        }

        public virtual void FixedUpdate()
        {
            // Nothing advances until the firefly is alive and its controller has set
            // EnemySetActive.
            if (!IsAlive || !EnemySetActive)
                return;

            switch (fireFlyState)
            {
                case FireFlyStates.WaitPlayer:
                    // With fixedDeltaTime 0.02 and WaitPlayerTime 1, TimerHelper returns false
                    // about 50 times and true on the next step, also clearing pastTime and isStart
                    // for Attack.
                    if (TimerHelper(WaitPlayerTime))
                    {
                        fireFlyState = FireFlyStates.Attack;
                    }
                    break;
                case FireFlyStates.Attack:
                    Attack();
                    break;
                case FireFlyStates.MoveDown:
                    MoveDownHelper();
                    break;
                // Terminal state: after the dive hand-off or death, nothing further happens here.
                case FireFlyStates.Death:
                    break;
            }
        }
        #endregion


        private void MoveDownHelper()
        {
            // Height above the player; once it falls below OffTrackVertical, the curve is stopped
            // and a straight move continues in the curve's last direction at the current speed.
            // The Death state keeps this from running again.
            if (transform.position.y - player.transform.position.y < OffTrackVertical)
            {
                fireFlyState = FireFlyStates.Death;
                curveMotionStateMachineState.Stop();
                enemyMoveBaseState.Play(100, 100, currMovementSpeed, currMovementSpeed, curveMotionStateMachineState.Direction);
            }
        }

        public override void Attack()
        {

            // isStart makes the firing switch happen once per attack stage.
            if (!isStart)
            {
                isStart = true;
                weaponSystem.autoFire = true;
            }

            // When FireStageTime has passed, firing stops and the curve starts downward with the
            // player's transform as its target.
            if (TimerHelper(FireStageTime))
            {
                weaponSystem.autoFire = false;
                fireFlyState = FireFlyStates.MoveDown;
                moveDown = true;
                curveMotionStateMachineState.Direction = Vector3.down;
                curveMotionStateMachineState.Play(player.transform);
            }
        }



        public override IEnumerator DoDeath()
        {
            // Shuts weapon, movement and animation down before the base death coroutine is
            // returned to the caller.
            DeathHelper();
            return base.DoDeath();
        }

        public override void Return()
        {
            DeathHelper();
            base.Return();
        }

        private void DeathHelper()
        {
            fireFlyState = FireFlyStates.Death;
            EnemySetActive = false;
            StopAllCoroutines();
            weaponSystem.autoFire = false;
            enemyMoveBaseState.Stop();
            curveMotionStateMachineState.Stop();

            moveDown = false;
            anim.Stop();
        }

        /// <summary>
        /// Returns true on the first call after pastTime reaches time, resetting the counters;
        /// otherwise it adds one physics step and returns false, so it must be called once per
        /// FixedUpdate to track time.
        /// </summary>
        protected virtual bool TimerHelper(float time)
        {
            if (pastTime >= time)
            {
                ResetCounters();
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

        #region Monobehaviour methods
        public void Awake()
        {
            // Parts are looked up among children once here; InitializeValues and every state use
            // them, so they must exist on the prefab.
            base.Awake();
            enemyMoveBaseState = GetComponentInChildren<EnemyMoveBaseState>();
            curveMotionStateMachineState = GetComponentInChildren<CurveMotionStateMachineState>();
            weaponSystem = GetComponentInChildren<WeaponSystem>();
        }

        public override void Start()
        {
            base.Start();
            // Cached for Attack and MoveDownHelper, which aim and measure against the player's
            // transform.
            player = PlayerController.Instance;
        }

        public override void Initiate()
        {
            //First call base se components are set
            base.Initiate();

            // Example: FireDelay 2, FireDelayDecrementor 0.5 and level cycle 3 give 0.5, raised to
            // FireDelayMin if that is larger; speed below is clamped the same way from above.
            currFireDelay = FireDelay - GameManager.Instance.CurrentLevelCycle*FireDelayDecrementor;
            currFireDelay = currFireDelay < FireDelayMin ? FireDelayMin : currFireDelay;
            currMovementSpeed = MovementSpeed + GameManager.Instance.CurrentLevelCycle*MovementSpeedIncrementor;
            currMovementSpeed = currMovementSpeed > MovementSpeedMax ? MovementSpeedMax : currMovementSpeed;

            InitializeValues();
        }


        protected virtual void InitializeValues()
        {
            pastTime = 0;
            fireFlyState = FireFlyStates.WaitPlayer;
            isStart = false;
            // Left off so the firefly stays idle until its controller switches it on.
            enemyActive = false;
                moveDown = false;
            // Collider re-enabled and rotation cleared so a reused pooled firefly starts upright
            // and hittable.
            flyCollider2D.enabled = true;
            transform.eulerAngles = Vector3.zero;

            // The weapon and curve take this life's scaled values before any state reads them.
            weaponSystem.currentFireRate = currFireDelay;
            weaponSystem.autoFire = false;
            curveMotionStateMachineState.Speed = currMovementSpeed;
            curveMotionStateMachineState.SeekStrength = SeekStrength;

            anim.Play(anim.GetClipById(FlyAnimationclip));
            EnemySoundHelper.PlayBackGroundMusic(0);
        }
        #endregion  
        
    }
}
