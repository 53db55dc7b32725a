/*
 * Runs one moth enemy through a fixed sequence in FixedUpdate, only while it is alive and
 * EnemySetActive is true. It waits for WaitPlayerTime, moves for MobileTime along
 * DirectionMovement through the child MothMoveState, and holds for SuspensionTime while the child
 * MothSwingState oscillates it. It then starts the child MothShootingState and stays in that
 * state. Awake finds the three helpers among the children. Initiate resets the sequence, clears
 * EnemySetActive and derives the fire interval from the level cycle.
 */
namespace GarnoLin.Infinity.InGame.Enemy
{
    using UnityEngine;
    using Assets.Utilities;
    using System.Collections;



    public class MothAiController : AntEntity
    {
        
        public int ShootAnimationClip;
        public int MoveAnimationClip;
        public int SuspensionAnimationClip;
        public int SpreadWingsAnimationClip;

        /// <summary>
        /// Subtracted once per level cycle from FireSpeed; FireSpeedMin is the lowest allowed
        /// result.
        /// </summary>
        public float FireSpeedDecrementor;
        public float FireSpeedMin;
        /// <summary>
        /// Passed to MothShootingState.Play as the interval between volleys, so a smaller value
        /// fires more often.
        /// </summary>
        public float currFireSpeed;
          
        public float FireSpeed;
        public Vector3 DirectionMovement;
        public float MobileTime;
        public float SuspensionTime;
        public float WaitPlayerTime;
        

        private MothMoveState mothMoveState;
        private MothSwingState mothSwingState;
        private MothShootingState mothShootingState;
        


        /// <summary>
        /// FixedUpdate advances with mothState++, so declaration order is the sequence.
        /// SpreadWingsShooting is last and has no exit.
        /// </summary>
        private enum MothStates
        {
            WaitingPlayer,
            Move,
            Suspension,
            SpreadWingsShooting,
            
        }
        /// <summary>
        /// Shared timer for WaitingPlayer and Suspension, reset to 0 when either ends.
        /// </summary>
        private float pastTime;
        /// <summary>
        /// Marks that the current state's entry actions have run. Suspension leaves it untouched,
        /// so it is still false on reaching SpreadWingsShooting, whose entry then runs.
        /// </summary>
        private bool isStart;
        private MothStates mothState;
        private bool enemySetActive;

        public bool EnemySetActive
        {
            get
            {
                return enemySetActive;
            }
            set
            {
                enemySetActive = value;
            }
        }


        /// <summary>
        /// Overridden with an empty body, so position changes come only from the child state
        /// components.
        /// </summary>
        public override void UpdatePosition()
        {

        }

        private void FixedUpdate()
        {
            if (IsAlive && enemySetActive)
            {
                switch (mothState)
                {
                    case MothStates.WaitingPlayer:
                        // The timer is checked before it is increased. With fixedDeltaTime 0.02
                        // and WaitPlayerTime 1, the state changes on the 51st active step.
                        if (pastTime >= WaitPlayerTime)
                        {
                            mothState++;
                            isStart = false;
                            pastTime = 0;
                        }
                        else
                        {
                            if (!this.isStart)
                            {
                                this.animator.Play(AnimationLibrary.GetClipById(MoveAnimationClip));
                                this.isStart = true;
                            }
                            pastTime += Time.fixedDeltaTime;
                        }
                        break;
                    case MothStates.Move:
                        if (!isStart)
                        {
                            isStart = true;
                            this.animator.Play(AnimationLibrary.GetClipById(MoveAnimationClip));
                            mothMoveState.Play(MobileTime, currentMoveSpeed, DirectionMovement);
                        }
                        // MothMoveState sets Finished only after moving for longer than
                        // MobileTime.
                        if (mothMoveState.Finished)
                        {
                            mothState++;
                            // The swing keeps running through Suspension and shooting. Only
                            // DoDeath stops it here.
                            mothSwingState.Play();
                            isStart = false;
                        }
                        break;
                    case MothStates.Suspension:
                        if (pastTime >= SuspensionTime)
                        {
                            mothState++;
                            pastTime = 0;
                        }
                        else
                        {
                            pastTime += Time.fixedDeltaTime;
                        }
                        break;
                    case MothStates.SpreadWingsShooting:
                        if (!isStart)
                        {
                            this.animator.Play(AnimationLibrary.GetClipById(SpreadWingsAnimationClip));
                            // Entry runs once and the state never changes afterwards, so shooting
                            // continues until death.
                            mothShootingState.Play(currFireSpeed);
                            this.isStart = true;
                        }
                        break;

                }
            }
        }
        public override IEnumerator DoDeath()
        {
            // Shooting and swinging are stopped before the base death runs. The move state is not
            // stopped here.
            mothShootingState.Stop();
            mothSwingState.Stop();
            return base.DoDeath();
        }


        public void Awake()
        {
            base.Awake();
            this.mothMoveState = GetComponentInChildren<MothMoveState>();
            this.mothSwingState = GetComponentInChildren<MothSwingState>();
            this.mothShootingState = GetComponentInChildren<MothShootingState>();
        }


        public override void Initiate()
        {
            base.Initiate();
            this.pastTime = 0;
            this.isStart = false;
            this.enemySetActive = false;
            this.mothState = MothStates.WaitingPlayer;
            this.animator.Play(AnimationLibrary.GetClipById(MoveAnimationClip));
            // Example: FireSpeed 2, decrementor 0.25 and cycle 3 give 1.25. With FireSpeedMin 1.5,
            // the next line raises it to 1.5.
            currFireSpeed = this.FireSpeed - GameManager.Instance.CurrentLevelCycle * this.FireSpeedDecrementor;
            currFireSpeed = currFireSpeed < FireSpeedMin ? FireSpeedMin : currFireSpeed;
            currentMoveSpeed = this.MoveSpeed;
            
        }
    }
}
