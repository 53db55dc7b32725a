/*
 * Runs one bee from release to repeated volleys in FixedUpdate. It waits for a time counted in
 * fixed steps, starts a one-shot downward move, and plays a transition clip. It then loops, firing
 * a rotating volley every scaled fire delay. The readyAttack flag also lets the inherited Update
 * run once the descent begins. The controller releases the bee by setting EnemySetActive after
 * Initiate has reset it, and DoDeath halts movement, firing and the collider before the base death
 * coroutine.
 */
using GarnoLin.Infinity.Utilities;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace GarnoLin.Infinity.InGame.Enemy
{
    public class SoldierBeeAi : FlyingEntityBase
    {
    #region Variables

        /// <summary>
        /// Clip ids for anim.GetClipById: flight, transition into firing, firing, and transition
        /// back.
        /// </summary>
        public int FlyAnimationclip;
        public int TransitionAnimationclip;
        public int ShootAnimationclip;
        public int TransitionBackAnimationclip;
        // wait timer 
        public float WaitPlayerTime;

        //Flight
        protected float currMovementSpeed;
        public float MovementSpeed;
        public float MovementSpeedIncrementor;
        public float MovementSpeedMax;

        //Shooting
        protected float currFireDelay;
        public float FireDelay;
        /// <summary>
        /// FireAllAngle, WeaponRotationSpeed and FireAngle are passed unchanged to the rotating
        /// weapon on each volley.
        /// </summary>
        public float FireAllAngle;
        public float FireAngle;
        public float FireDelayDecrementor;
        public float FireDelayMin;
        public float WeaponRotationSpeed;

        protected float pastTime;
        protected bool isStart;

        private EnemyMoveBaseState soldierBeeMoveState;
        private WeaponRotationBaseState soldierBeeShootingState;

    #endregion
    #region Internal
        private bool enemyActive = false;
        private bool readyAttack = false;
        private SoldierBeeState soldierBeeState = SoldierBeeState.WaitPlayer;

        private enum SoldierBeeState
        {
            WaitPlayer, MoveDown, ReadyAttack, Attack
        };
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

        /// <summary>
        /// We only need to update when the flying monster is doing the actual "flying"
        /// </summary>
        public override void Update()
        {
            // readyAttack is first set by MoveDownHelper, so the base Update starts with the
            // descent.
            if(readyAttack)
                base.Update();
        }

        public virtual void FixedUpdate()
        {
            if (!IsAlive || !EnemySetActive)
            {
                return;
            }

            switch (soldierBeeState)
            {
                case SoldierBeeState.WaitPlayer:
                    // TimerHelper counts fixed steps here, matching FixedUpdate.
                    if (TimerHelper(WaitPlayerTime))
                    {
                        soldierBeeState = SoldierBeeState.MoveDown;
                    }
                    break;
                case SoldierBeeState.MoveDown:
                    MoveDownHelper();
                    break;
                case SoldierBeeState.ReadyAttack:
                    ReadyAttackHelper();
                    break;
                case SoldierBeeState.Attack:
                    Attack();
                    break;
                default:
                    break;
            }
        }

        private void MoveDownHelper()
        {
            // Play is called once, and the state advances in the same step without waiting for the
            // mover to finish.
            readyAttack = true;
            soldierBeeMoveState.Play(0, 1000, 0, currMovementSpeed, Vector3.down);
            soldierBeeState = SoldierBeeState.ReadyAttack;
        }

        private void ReadyAttackHelper()
        {
            // The transition clip starts once, then each step checks whether it is still playing.
            if (!isStart)
            {
                isStart = true;
                anim.Play(anim.GetClipById(TransitionAnimationclip));
            }
            if (!anim.IsPlaying(anim.GetClipById(TransitionAnimationclip)))
            {
                // Clearing pastTime here makes the next volley wait a full currFireDelay after
                // this first one.
                ResetCounters();
                readyAttack = true;
                anim.Play(anim.GetClipById(ShootAnimationclip));
                soldierBeeShootingState.Play(FireAllAngle, WeaponRotationSpeed, FireAngle);
                soldierBeeState = SoldierBeeState.Attack;
            }
        }

        public override void Attack()
        {
            // With currFireDelay 1.5 and a fixed step of 0.02 s, the timer fires on about the 76th
            // step and restarts the clip and the volley.
            if (TimerHelper(currFireDelay))
            {
                anim.Play(anim.GetClipById(ShootAnimationclip));
                soldierBeeShootingState.Play(FireAllAngle, WeaponRotationSpeed, FireAngle);
            }

            // A finished volley is reset and the transition-back clip plays; between volleys, once
            // no clip is playing, the flight clip resumes.
            if (soldierBeeShootingState.Finished)
            {
                soldierBeeShootingState.Reset();
                anim.Play(anim.GetClipById(TransitionBackAnimationclip));
            }
            else if (!anim.Playing)
            {
                anim.Play(anim.GetClipById(FlyAnimationclip));
            }
        }

        private void TransitionBackHelper()
        {
            anim.Play(anim.GetClipById(TransitionBackAnimationclip));
            if (!anim.IsPlaying(anim.GetClipById(TransitionBackAnimationclip)))
            {
                anim.Play(anim.GetClipById(FlyAnimationclip));
            }
        }

        public override IEnumerator DoDeath()
        {
            StopAllCoroutines();
            soldierBeeShootingState.Stop();
            soldierBeeMoveState.Stop();
            EnemySetActive = false;
            readyAttack = false;
            // Disabling the collider stops further hits; InitializeValues enables it again on
            // reuse.
            flyCollider2D.enabled = false;
            anim.Stop();
            return base.DoDeath();
        }

        /// <summary>
        /// Same counter as in the flier but advanced by fixedDeltaTime, so it counts correctly only
        /// when called from FixedUpdate.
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
                pastTime += Time.fixedDeltaTime;
            }

            return false;
        }

        protected virtual void ResetCounters()
        {
            isStart = false;
            pastTime = 0;
        }

        public void Awake()
        {
            base.Awake();
            soldierBeeMoveState = GetComponentInChildren<EnemyMoveBaseState>();
            soldierBeeShootingState = GetComponentInChildren<WeaponRotationBaseState>();
        }

        public override void Initiate()
        {
            base.Initiate();

            // Resets state before the scaled values are computed; the scaled fire delay and speed
            // are read only later, in MoveDown and Attack.
            InitializeValues();

            // Same scaling as the flier: the delay falls by FireDelayDecrementor per level cycle
            // to no less than FireDelayMin, and the speed rises to no more than MovementSpeedMax.
            currFireDelay = FireDelay - GameManager.Instance.CurrentLevelCycle * FireDelayDecrementor;
            currFireDelay = currFireDelay < FireDelayMin ? FireDelayMin : currFireDelay;

            currMovementSpeed = MovementSpeed + GameManager.Instance.CurrentLevelCycle * MovementSpeedIncrementor;
            currMovementSpeed = currMovementSpeed > MovementSpeedMax ? MovementSpeedMax : currMovementSpeed;
        }

        protected virtual void InitializeValues()
        {
            pastTime = 0;
            // Returns the bee to an inert WaitPlayer until the controller sets EnemySetActive.
            soldierBeeState = SoldierBeeState.WaitPlayer;
            soldierBeeMoveState.Stop();
            isStart = false;
            enemyActive = false;
            readyAttack = false;
            flyCollider2D.enabled = true;
            anim.Play(anim.GetClipById(FlyAnimationclip));
            EnemySoundHelper.PlayBackGroundMusic(0);
        }
    }
}
