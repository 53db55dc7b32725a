/*
 * Drives a cockroach enemy that waits, runs straight down, then swings left and right. While the
 * enemy is alive and EnemySetActive is true, FixedUpdate advances a private state machine.
 * WaitPlayer counts WaitPlayerTime, MoveDown hands a downward move to EnemyMoveBaseState, and
 * Swing drives SwingBaseState toward the side the player is on. Collisions with obstacles,
 * pitfalls or other enemies cut the descent short or reverse the swing, and touching the player
 * kills the cockroach. Initiate scales speed by the level cycle and resets all state, and DoDeath
 * and Return share one teardown.
 */
using UnityEngine;
using System.Collections;
using GarnoLin.Infinity.InGame.Player;

namespace GarnoLin.Infinity.InGame.Enemy
{
    public class CockroachAi : AntEntity
    {
        public int MoveAnimationclip;
        public int LeftMoveAnimationclip;

        public float WaitPlayerTime;

        protected float currMovementSpeed;
        public float MovementSpeed;
        public float MovementSpeedIncrementor;
        public float MovementSpeedMax;
        public float MovementDownDistance;
        public float SwingDistance;
       
        protected float pastTime;
        protected bool isStart;
        protected EnemyMoveBaseState enemyMoveState;
        protected SwingBaseState swingState;
        /// <summary>
        /// 契约状态
        /// </summary>
        protected bool enemyActive;
        protected bool readyAttack;

        public int EnemyLayerTag;

        private enum CockroachState
        {
            WaitPlayer,
            EnterLocationState,
            MoveDown,
            Swing
        }

        //当前status
        private CockroachState cockroachState;
        /// <summary>
        /// 最近动向
        /// </summary>
        private Vector3 lastDirection;


        /// <summary>
        /// InitializeValues sets this false, so the state machine stays frozen until it is set
        /// true; nothing in this class does so.
        /// </summary>
        public bool EnemySetActive
        {
			get { return enemyActive; }
			set { enemyActive = value; }
        }

        #region FixedUpdate
        public virtual void FixedUpdate()
        {

            if (IsAlive && EnemySetActive)
            {
                switch (cockroachState)
                {
                    case CockroachState.WaitPlayer:
                        // TimerHelper clears isStart and pastTime when it fires, so MoveDownHelper
                        // starts with its entry step.
                        if (TimerHelper(WaitPlayerTime))
                        {
                            cockroachState = CockroachState.MoveDown;
                        }
                        break;
                    case CockroachState.MoveDown:
                        MoveDownHelper();
                        break;
                    case CockroachState.Swing:
                        SwingHelper();
                        break;
                    default:
                        break;
                }

            }
        }
        #endregion

        #region 功能函数
        //////////////////////////////////////////////穿插移动///////////////////////////////////////////
        /// <summary>
        ///向下移动
        /// </summary>
        private void MoveDownHelper()
        {
            // Entry step: stops any earlier move and starts a straight drop of
            // MovementDownDistance at the current speed. The state then waits on Finished.
            if (!isStart)
            {
                enemyMoveState.Stop();

                animator.Play(animator.GetClipById(MoveAnimationclip));
                 isStart = true;

                //启动向下移动
                enemyMoveState.Play(0, MovementDownDistance, 0, currMovementSpeed, Vector3.down);
            }

            //如果执行完毕，下个状态
            if (enemyMoveState.Finished)
            {
                ResetCounters();

                cockroachState = CockroachState.Swing;
            }
        }

        private void SwingHelper()
        {
            if (!isStart)
            {
                // 开始摆动
                // 决定执行左还是右
                if ((PlayerController.Instance.transform.position - transform.position).x > 0)
                {
                    swingState.SingleMovingDirection = Vector3.right;
                }
                else
                {
                    swingState.SingleMovingDirection = Vector3.left;
                }

				EnemySoundHelper.PlayEffects (0);

                lastDirection = swingState.SingleMovingDirection;
				swingState.Play ();

                animator.Play(animator.GetClipById(LeftMoveAnimationclip));


                isStart = true;
            }

            //调整转身向左或是向右
            if (swingState.SingleMovingDirection == Vector3.left)
            {
                transform.localScale = new Vector3(1,1,1);
            }
            else if (swingState.SingleMovingDirection == Vector3.right)
            {
                transform.localScale = new Vector3(-1, 1, 1);
            }

            //p判定方向变更
            if (lastDirection != swingState.SingleMovingDirection)
            {
               EnemySoundHelper.PlayEffects(0);
                lastDirection = swingState.SingleMovingDirection;
            }
        }


        /// <summary>
        /// 2d移动时碰到障碍物的处理
        /// </summary>
		protected virtual void CollisionDriftHelper(Collision2D other)
        {
            //状态为AntMoveState.Swing
            var layer = other.gameObject.layer;
            // In MoveDown a hit ends the drop at once and starts Swing. In Swing a hit flips the
            // direction vector, which SwingHelper then notices as a turn.
            if (layer == obstacleLayer || layer == pitfallLayer || layer == turretLayer|| layer==EnemyLayerTag)
            {
                //撞击到障碍物，之后继续Swing模式，或是状态切换为AntMoveState.Swing状态
                if (cockroachState == CockroachState.MoveDown)
                {
                    enemyMoveState.Stop();
                    cockroachState = CockroachState.Swing;

                    ResetCounters();

					EnemySoundHelper.PlayEffects(0);

                }
                else if (cockroachState == CockroachState.Swing)
                {
                    //状态为AntMoveState.Swing,还是Swing,但反方向                
                    swingState.SingleMovingDirection = -swingState.SingleMovingDirection;
                }
            }
        }
        #endregion

        #region 多态方法

        public override IEnumerator DoDeath()
        {
           DeathHelper();
            
            return base.DoDeath();
        }

        /// <summary>
        /// 死亡时协程结束调用此方法
        /// </summary>
        public override void Return()
        {
           DeathHelper();

            base.Return();
        }

        /// <summary>
        /// 死亡和归还的辅助方法
        /// </summary>
        private void DeathHelper()
        {
            //对协程轨迹的终止
            StopAllCoroutines();
            
            enemyMoveState.Stop();
            swingState.Stop();

			EnemySetActive = false;
			readyAttack = false;

			antCollider.enabled = false;
			animator.Stop();
        }

        protected override void OnCollisionEnter2D(Collision2D other)
        {
            //对自身状态审查
            if (IsAlive && EnemySetActive)
            {
				if (other.gameObject.layer == obstacleLayer || other.gameObject.layer == EnemyLayerTag || other.gameObject.layer == pitfallLayer)
                {
                    CollisionDriftHelper(other);
                }
                else if (other.gameObject.layer == playerLayer)    //被玩家杀死
                {
                    // On contact with the player, the cockroach takes damage equal to its own
                    // Health.
                    TakeDamage(Health);
                }
            }

        }
        #endregion

        #region 计数器
        /// <summary>
        /// 计数器功能
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        protected virtual bool TimerHelper(float time)
        {
            // Adds fixedDeltaTime on each call and fires once the total reaches time, resetting
            // itself. With WaitPlayerTime 0, the first call already returns true.
            if (pastTime >= time)
            {
                //达到计数器，计数器重置
                ResetCounters();

                return true;
            }

            //未达到，continue
            pastTime += Time.fixedDeltaTime;

            return false;
        }

        /// <summary>
        /// 重设计数器
        /// </summary>
        protected virtual void ResetCounters()
        {
            isStart = false;
            pastTime = 0;
        }
        #endregion

        #region 初始化类
        public void Awake()
        {
            base.Awake();

            enemyMoveState = GetComponentInChildren<EnemyMoveBaseState>();
            swingState = GetComponentInChildren<SwingBaseState>();

			// Overwrites any inspector value with the layer named Enemy.
			EnemyLayerTag = LayerMask.NameToLayer ("Enemy");
        }

        public override void Initiate()
        {
            base.Initiate();

            // Example: MovementSpeed 2, cycle 3 and incrementor 0.5 give 3.5; with
            // MovementSpeedMax 3 the next line caps it at 3.
            currMovementSpeed = MovementSpeed + GameManager.Instance.CurrentLevelCycle * MovementSpeedIncrementor;
            //控制左右摆动及左右移速
            currMovementSpeed = currMovementSpeed > MovementSpeedMax ? MovementSpeedMax : currMovementSpeed;

            InitializeValues();
        }

        protected virtual void InitializeValues()
        {
            pastTime = 0;
            cockroachState = CockroachState.WaitPlayer;
            isStart = false;
            enemyActive = false;
            readyAttack = false;

            antCollider.enabled = true;
            transform.localScale = new Vector3(1,1,1);
            animator.Play(animator.GetClipById(MoveAnimationclip));

            swingState.MovementSpeed = currMovementSpeed;
            // Gives the time for one swing leg: SwingDistance 6 at speed 3 takes 2 seconds, and a
            // speed of 0 makes the time infinite.
            swingState.SingleMobileTime = SwingDistance / currMovementSpeed;
        }
        #endregion
    }
}
