/*
 * Drives one formation flier through a fixed sequence: it follows a spline into formation, waits,
 * drops diagonally with its weapons firing, hovers sideways, then flies off downward. Update does
 * nothing until the owning controller sets EnemySetActive. After that it runs one helper for the
 * current state, and each helper hands over by assigning the next state. Initiate must run before
 * release, since it scales speed, fire delay and hover count by the level cycle and resets the
 * state. InitializeFlightPath must precede FlyToFormation, and both death paths share DeathHelper.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Assets.Utilities;
using GarnoLin.Infinity.InGame.Player;

namespace GarnoLin.Infinity.InGame.Enemy
{

    public class RobberFlyAi : FlyingEntityBase
    {
    #region Variables

        public int FlyAnimationclip;
        /// <summary>
        /// Seconds counted by TimerHelper in WaitPlayer before the drop starts.
        /// </summary>
        public float WaitPlayerTime;

        // Flight
        protected float currMovementSpeed;
        /// <summary>
        /// Base speed; Initiate adds MovementSpeedIncrementor per level cycle and caps the sum at
        /// MovementSpeedMax.
        /// </summary>
        public float MovementSpeed;
        public float MovementSpeedIncrementor;
        public float MovementSpeedMax;

        // Shooting
        protected float currFireDelay;
        public float FireDelay;
        public float FireDelayDecrementor;
        public float FireDelayMin;

        // First State
        public float HoverNumber;
        protected float currHoverNumber;
        public float HoverNumberDecrementor;
        public float HoverNumberMin;
        public float DropHorizontalDistance;
        public float DropVerticalDistance;
        /// <summary>
        /// The controller overwrites this on release so that its x points back across the group's
        /// target line.
        /// </summary>
        public Vector3 FirstDropDirection;

        private Vector3 backDirection;
        /// <summary>
        /// Shared by all states: TimerHelper accumulates pastTime and isStart guards one-time
        /// setup, so ResetCounters runs at each hand-over that needs a fresh start.
        /// </summary>
        protected float pastTime;
        protected bool isStart;

        private EnemyMoveBaseState enemyMoveBaseState;
        private HoverMoveBaseState hoverMoveBaseState;
        private WeaponSystem[] weaponSystems;
        private PlayerController player;


        // BEHAVIOR STATES
        private enum RobberFlyStates
        {
            WaitPlayer, MoveDown, HoverState, MoveBack, Death, FlyToPosition
        };

        private bool enemyActive = false;
        private RobberFlyStates state = RobberFlyStates.WaitPlayer;

        // Flight path
        List<Vector3> ctrlpts;
        float duration;
        NURBS spline;
        float startTime;

    #endregion

    #region properties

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

    #region Behavioral Methods

        public void Awake()
        {
            base.Awake();

            weaponSystems = GetComponentsInChildren<WeaponSystem>();
            enemyMoveBaseState = GetComponentInChildren<EnemyMoveBaseState>();
            hoverMoveBaseState = GetComponentInChildren<HoverMoveBaseState>();
        }

        public override void Start()
        {
            base.Start();

            player = PlayerController.Instance;
        }

        public override void Update()
        {
            // When the enemy is dead or not yet released, no state advances and the enemy stays
            // where it was placed.
            if (!IsAlive || !EnemySetActive)
            {
                return;
            }

            switch (state)
            {
                case RobberFlyStates.FlyToPosition:
                    FlyToPositionHelper();
                    break;
                case RobberFlyStates.WaitPlayer:
                    WaitOnPlayerHelper();
                    break;
                case RobberFlyStates.MoveDown:
                    MoveDownHelper();
                    break;
                case RobberFlyStates.HoverState:
                    HoverStateHelper();
                    break;
                case RobberFlyStates.MoveBack:
                    MoveBackHelper();
                    break;
                case RobberFlyStates.Death:
                    break;
            }
        }

        private void FlyToPositionHelper()
        {
            // Fraction of the flight elapsed: with duration 2 and 0.5 s since FlyToFormation, time
            // is 0.25.
            float time = (Time.time - startTime) / duration;

            if (time > 1)
            {
                state = RobberFlyStates.WaitPlayer;
            }
            else
            {
                // Local position, so the curve is relative to the controller the enemy is parented
                // to.
                transform.localPosition = spline.GetPointOnCurve(time);
            }
        }

        private void WaitOnPlayerHelper()
        {
            if (TimerHelper(WaitPlayerTime))
            {
                state = RobberFlyStates.MoveDown;
            }
        }

        private void MoveDownHelper()
        {
            // Runs once per drop: weapons start firing and the drop uses the scaled speed for both
            // speed arguments.
            if (!isStart)
            {
                foreach (WeaponSystem weaponSystem in weaponSystems)
                {
                    weaponSystem.autoFire = true;
                }
                isStart = true;
                enemyMoveBaseState.Play(DropHorizontalDistance, DropVerticalDistance, currMovementSpeed, currMovementSpeed, FirstDropDirection);
            }

            if (enemyMoveBaseState.Finished)
            {
                // Clears isStart and pastTime before the hover; the hover keeps only the x of the
                // drop direction.
                ResetCounters();
                state = RobberFlyStates.HoverState;
                hoverMoveBaseState.Play(new Vector3(FirstDropDirection.x, 0, 0), currHoverNumber + 0.5f);
            }
        }

        private void HoverStateHelper()
        {
            if (hoverMoveBaseState.Finished)
            {
                state = RobberFlyStates.MoveBack;
            }
        }

        private void MoveBackHelper()
        {
            // Setting Death first makes this one-shot, since the Death case does nothing: Play
            // runs once, with a speed 3 above the scaled speed.
            state = RobberFlyStates.Death;
            enemyMoveBaseState.Play(0, 500, 0, currMovementSpeed + 3, Vector3.down);
        }

    #endregion

    #region Overriden Methods

        public override void Attack()
        {
        }

        public override IEnumerator DoDeath()
        {
            DeathHelper();

            return base.DoDeath();
        }



        public override void Return()
        {
            DeathHelper();

            base.Return();
        }

        /// <summary>
        /// Setting Death and clearing enemyActive makes Update return early; stopping weapons,
        /// movers and animation keeps a returned instance from firing or moving.
        /// </summary>
        private void DeathHelper()
        {
            state = RobberFlyStates.Death;
            EnemySetActive = false;
            foreach (WeaponSystem weaponSystem in weaponSystems)
            {
                weaponSystem.autoFire = false;
            }
            StopAllCoroutines();
            enemyMoveBaseState.Stop();
            hoverMoveBaseState.Stop();
            anim.Stop();
        }

    #endregion

    #region Help Methods

        /// <summary>
        /// Adds one frame's deltaTime per call and returns true on the first call that finds
        /// pastTime at or past time, clearing the counters; with time 1 at 60 frames per second
        /// that is about the 61st call.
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
                pastTime += Time.deltaTime;
            }

            return false;
        }

        protected virtual void ResetCounters()
        {
            isStart = false;
            pastTime = 0;
        }

    #endregion

    #region State Methods

        public override void Initiate()
        {
            base.Initiate();

            // Example: FireDelay 2, cycle 3 and decrementor 0.4 give 0.8, which is raised to
            // FireDelayMin if that is 1; hover count is floored the same way and speed is capped.
            currFireDelay = FireDelay - GameManager.Instance.CurrentLevelCycle * FireDelayDecrementor;
            currFireDelay = currFireDelay < FireDelayMin ? FireDelayMin : currFireDelay;

            currMovementSpeed = MovementSpeed + GameManager.Instance.CurrentLevelCycle * MovementSpeedIncrementor;
            currMovementSpeed = currMovementSpeed > MovementSpeedMax ? MovementSpeedMax : currMovementSpeed;

            currHoverNumber = HoverNumber - GameManager.Instance.CurrentLevelCycle * HoverNumberDecrementor;
            currHoverNumber = currHoverNumber < HoverNumberMin ? HoverNumberMin : currHoverNumber;

            // Called last because it copies the scaled fire delay to the weapons and the scaled
            // speed to the hover mover.
            InitializeValues();
        }

        protected virtual void InitializeValues()
        {
            pastTime = 0;
            state = RobberFlyStates.WaitPlayer;
            isStart = false;
            enemyActive = false;
            flyCollider2D.enabled = true;

            foreach (WeaponSystem weaponSystem in weaponSystems)
            {
                weaponSystem.currentFireRate = currFireDelay;
                weaponSystem.autoFire = false;
            }

            hoverMoveBaseState.MovementSpeed = currMovementSpeed;
            anim.Play(anim.GetClipById(FlyAnimationclip));
        }

        public virtual void InitializeFlightPath(Vector3 start, Vector3 end, List<Vector3> points, float duration)
        {
            // Copies points so the caller's list is unchanged, then puts start first and end last
            // among the control points.
            this.ctrlpts = new List<Vector3>(points);
            this.ctrlpts.Insert(0, start);
            this.ctrlpts.Add(end);
            this.duration = duration;

            this.spline = new NURBS();
            this.spline.Initialize(ctrlpts, 3);
        }

        public virtual void FlyToFormation()
        {
            startTime = Time.time;
            state = RobberFlyStates.FlyToPosition;
        }
    #endregion
    }
}
