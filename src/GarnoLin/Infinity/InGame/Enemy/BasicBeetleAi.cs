/*
 * Drives a beetle enemy whose shell soaks up damage in three stages before its body does. Once the
 * controller sets EnemySetActive, FixedUpdate checks shell damage and runs a state machine: wait
 * WaitPlayerTime, then walk, fire and swing for FallTimeInterval, then drop DownMobileDistance,
 * then climb back the same distance, then walk again. The move, swing and shooting child
 * components found in Awake do the actual motion and firing; this class only starts and stops
 * them. isStart makes each state's setup run once. Initiate scales fall speed, fire interval and
 * shell strength by the level cycle, and it relies on the references set in Awake.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GarnoLin.Infinity.InGame.Utilities;
using UnityEngine;
using Random = UnityEngine.Random;

namespace GarnoLin.Infinity.InGame.Enemy
{
    /// <summary>
    /// 甲壳虫敌人（背部防护盾）的实现类
    /// </summary>
    public class BasicBeetleAi : AntEntity
    {
        /// <summary>
        /// 敌人的状态
        /// </summary>
        private enum BeetleState
        {
            WaitingPlayer,

            Walking,

            DeathFall,

            /// <summary>
            /// Climbing back up after a fall, before walking again.
            /// </summary>
            GoBack,

            Death
        }

        /// <summary>
        /// 甲壳虫防护盾的状态
        /// </summary>
        private enum ShellState
        {
            /// <summary>
            /// 正常
            /// </summary>
            GoodState,

            /// <summary>
            /// 左翅膀损坏
            /// </summary>
            LeftWingBroken,

            /// <summary>
            /// 右翅膀损坏
            /// </summary>
            RightWingBroken,

            /// <summary>
            /// 帽子损坏
            /// </summary>
            HeadBroken
        }

        #region Member Variables

        /// <summary>
        /// 甲壳虫头部
        /// </summary>
        public GameObject Head;

        /// <summary>
        /// 甲壳虫的右翅膀
        /// </summary>
        public GameObject RightWing;

        /// <summary>
        /// 甲壳虫的左翅膀
        /// </summary>
        public GameObject LeftWing;

        /// <summary>
        /// 甲壳虫的身体
        /// </summary>
        public GameObject Body;

        /// <summary>
        /// 身体行走动画
        /// </summary>
        public int BeetleWalkAnimationclip;

        /// <summary>
        /// 头部发射动画
        /// </summary>
        public int BeetleFiringAnimationclip;

        /// <summary>
        /// 周期下落的时间
        /// </summary>
        public float FallTimeInterval;

        /// <summary>
        /// 下落状态点滑动速度
        /// </summary>
        public float currDownMobileSpeed;

        /// <summary>
        /// 下落状态点滑动速度
        /// </summary>
        public float DownMobileSpeed;

        /// <summary>
        /// 下落状态点滑动速度增值
        /// </summary>
        public float MobileSpeedIncrementor;

        /// <summary>
        /// 下落状态点滑动速度最大值
        /// </summary>
        public float MobileSpeedMax;

        /// <summary>
        /// 防护盾保护力度增值
        /// </summary>
        public float ShellStrengthIncrementor;

        /// <summary>
        /// 防护盾保护力度最大值
        /// </summary>
        public float ShellStrengthMax;

        /// <summary>
        /// 当前护盾保护力度
        /// </summary>
        public float currShellStrength;

        /// <summary>
        /// 护盾保护力度(某个部分损坏所需要损坏的伤害值)
        /// </summary>
        public float ShellStrength;

        /// <summary>
        /// 当前头部发射器发射速度（攻击射速）时间：秒
        /// </summary>
        public float currFiringSpeed;

        /// <summary>
        /// 头部发射器发射速度（攻击射速）时间：秒
        /// </summary>
        public float FiringSpeed;

        /// <summary>
        /// 速度递减值
        /// </summary>
        public float FireSpeedDecrementor;

        /// <summary>
        /// Lower limit for currFiringSpeed after Initiate subtracts the level-cycle decrement.
        /// </summary>
        public float FireSpeedMin;

        /// <summary>
        /// 让玩家移动到掉落位置的时间
        /// </summary>
        public float WaitPlayerTime;

        /// <summary>
        /// 下落和返回的移动距离
        /// </summary>
        public float DownMobileDistance = 1000f;

        /// <summary>
        /// 当前状态
        /// </summary>
        private BeetleState beetlestate;

        /// <summary>
        /// 当前防护盾状态
        /// </summary>
        private ShellState shellState;

        /// <summary>
        /// 敌人是否已被激活
        /// </summary>
        private bool enemyActive;

        /// <summary>
        /// 身体的动画
        /// </summary>
        private tk2dSpriteAnimator bodyAnimator;

        /// <summary>
        /// 头部的动画
        /// </summary>
        private tk2dSpriteAnimator headAnimator;

        /// <summary>
        /// 甲壳虫的运动状态
        /// </summary>
        private BeetleMoveState beetleMoveState;

        /// <summary>
        /// 甲壳虫的射击状态
        /// </summary>
        private BeetleShootingState beetleShootingState;

        /// <summary>
        /// 甲壳虫的摇摆状态
        /// </summary>
        private BeetleSwingState beetleSwingState;

        /// <summary>
        /// 已经经过的时间，（内部常量，不需要初始化）
        /// </summary>
        protected float pastTime;

        /// <summary>
        /// 每个动作开始的Flag，（内部常量，不需要初始化）
        /// </summary>
        protected bool isStart;

        /// <summary>
        /// 初始化的生命力（重新修正过的）
        /// </summary>
        private float startHP;

        /// <summary>
        /// 已经损坏的生命力度
        /// </summary>
        private float damageTaken;

        #endregion Member Variables

        #region Member Functions

        /// <summary>
        /// 敌人是否已被激活
        /// </summary>
        public bool EnemySetActive
        {
            get { return enemyActive; }
            // Set by BeetleController on activation, and cleared by InitializeNumerical, DoDeath
            // and Return.
            set { enemyActive = value; }
        }

        //Override the baseclasses definition to make sure this does not do anything
        public override void UpdatePosition()
        {
            //移动逻辑已经提取出来（目前为由父节点确定）
        }

        /// <summary>
        /// 在实际的FixedUpdate中进行调用
        /// </summary>
        protected virtual void FixedUpdate()
        {
            if (IsAlive && EnemySetActive)
            {
                // The shell check runs before the state step, so a head broken by this step's
                // damage stops the shooting before the walking logic runs.
                HealthHelper();

                switch (beetlestate)
                {
                    case BeetleState.WaitingPlayer:
                        // TimerHelper resets the counters when it returns true, so Walking begins
                        // with isStart false and performs its setup.
                        if (TimerHelper(WaitPlayerTime))
                        {
                            beetlestate = BeetleState.Walking;
                        }
                        break;

                    case BeetleState.Walking:
                        // For example, with FallTimeInterval 5 and a 0.02 step, this becomes true
                        // after about 250 walking steps.
                        if (TimerHelper(FallTimeInterval))
                        {
                            // Clears isStart so DeathFall runs its own setup on the next step.
                            ResetCounters();
                            beetlestate = BeetleState.DeathFall;
                        }
                        else
                        {
                            WalkingHelper();
                        }
                        break;

                    case BeetleState.DeathFall:
                        DeathFallStateHelper(Vector3.down);
                        break;

                    case BeetleState.GoBack:
                        GoBackHelper();
                        break;

                    case BeetleState.Death:

                        break;
                }
            }
        }

        /// <summary>
        /// 死亡下落状态的控制类
        /// </summary>
        /// <param name="direction">下落的方向向量</param>
        private void DeathFallStateHelper(Vector3 direction)
        {
            if (IsAlive)
            {
                if (!isStart)
                {
                    // One-time fall setup: the swing stops and reverses, then the move state
                    // descends at three times the current fall speed. For example, a distance of
                    // 1000 at speed 100 gives 300 per second, about 3.3 seconds.
                    isStart = true;
                    beetleSwingState.Stop();
                    beetleSwingState.ChangeDirection();
                    beetleMoveState.Play(0, DownMobileDistance, 0, currDownMobileSpeed*3, direction);
                }

                // When the descent finishes, isStart is cleared so GoBack starts the climb.
                if (beetleMoveState.Finished)
                {
                    ResetCounters();
                    beetlestate = BeetleState.GoBack;
                }
            }
        }

        /// <summary>
        /// 返回状态的控制类
        /// </summary>
        private void GoBackHelper()
        {
            if (IsAlive)
            {
                if (!isStart)
                {
                    isStart = true;
                    beetleSwingState.Stop();
                    // The climb covers the same distance at the unscaled fall speed, so it takes
                    // three times as long as the fall.
                    beetleMoveState.Play(0, DownMobileDistance, 0, currDownMobileSpeed, Vector3.up);
                }
                // Stops the climb once the beetle is back at its parent's origin; Unity's Vector3
                // equality compares approximately.
                if ((transform.localPosition == Vector3.zero) && isStart)
                {
                    beetleMoveState.Stop();
                }
                // The state only returns to Walking once the move state reports Finished.
                if (beetleMoveState.Finished)
                {
                    ResetCounters();
                    beetlestate = BeetleState.Walking;
                }
            }
       
        }

        /// <summary>
        /// 行走状态的控制类
        /// </summary>
        private void WalkingHelper()
        {
            // Setup runs once per walking phase, and isStart is cleared each cycle, so animation,
            // swing and shooting restart after every fall.
            if ((!isStart)&&(IsAlive))
            {
                isStart = true;
                //播放头部发射动画和行走动画（头部损坏后不再播放）
                if (shellState < ShellState.HeadBroken)
                {
                    headAnimator.Play(AnimationLibrary.GetClipById(BeetleFiringAnimationclip));
                }
                //播放头部的摆动状态
                beetleSwingState.Play();
                //开启射击状态（头部损坏后不再射击）
                if (shellState < ShellState.HeadBroken)
                {
                    // Passes the level-scaled interval computed in Initiate.
                    beetleShootingState.Play(currFiringSpeed);
                }
            }
        }

        /// <summary>
        /// 健康检查
        /// </summary>
        private void HealthHelper()
        {
            // Damage counts from startHP, which moves down each time a shell stage breaks.
            damageTaken = startHP - CurrHealth;

            //己造成的伤害如果已经超出所设定的防护盾保护力度，则破坏防护盾
            if (damageTaken >= currShellStrength)
            {
                // For example, with startHP 130 and shell strength 10, health falling to 120
                // breaks one stage and 120 becomes the new base.
                damageTaken = 0;
                startHP = CurrHealth;
                //设置防护盾的下一个状态并调用防护盾状态方法
                shellState += 1;
                ShellHelper();
            }
        }

        /// <summary>
        /// 验证防护盾状态，调用各个防护盾状态方法
        /// </summary>
        private void ShellHelper()
        {
            switch (shellState)
            {
                case ShellState.GoodState:
                    //防护盾没有损坏
                    break;
                case ShellState.LeftWingBroken:
                    //左翅膀，需要完整的执行一次销毁动画
                    StartCoroutine(ShellDeath(LeftWing));
                    break;
                case ShellState.RightWingBroken:
                    //右翅膀，需要完整的执行一次销毁动画
                    StartCoroutine(ShellDeath(RightWing));
                    break;
                case ShellState.HeadBroken:
                    //头部损坏，需要停止头部原有状态
                    headAnimator.Stop();
                    beetleShootingState.Stop();
                    StartCoroutine(ShellDeath(Head));
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 防护盾损坏的
        /// </summary>
        /// <param name="shell">损坏的防护盾</param>
        private IEnumerator ShellDeath(GameObject shell)
        {
            // Waits for the "Explosion" clip on the part's own animator before hiding it.
            var anim = shell.GetComponent<tk2dSpriteAnimator>();
            yield return StartCoroutine(Helpers.WaitOnAnimation(anim, "Explosion"));
            shell.SetActive(false);
        }

        /// <summary>
        /// 停止所有状态
        /// </summary>
        protected virtual void StopAllState()
        {
            beetleShootingState.Stop();
            beetleMoveState.Stop();
            beetleSwingState.Stop();
        }

        /// <summary>
        /// 虫子死亡执行的逻辑
        /// </summary>
        /// <returns></returns>
        protected virtual IEnumerator EnemyDeathHelper()
        {
            if (IsAlive)
            {
                StopAllState();
                Head.SetActive(false);
                RightWing.SetActive(false);
                LeftWing.SetActive(false);
            }
            yield return null;
        }

        #region Misc Helpers

        /// <summary>
        /// 计时器用来计算虫子的周期性状态
        /// </summary>
        /// <param name="time">周期性时间</param>
        /// <returns>周期结束返回true,否则返回false</returns>
        protected virtual bool TimerHelper(float time)
        {
            // Returns true on the call after pastTime reaches time; with a time of 0 it returns
            // true on the first call.
            if (pastTime >= time)
            {
                // Resetting here means the next phase's timer and setup both start fresh.
                ResetCounters();
                return true;
            }
            pastTime += Time.fixedDeltaTime;
            return false;
        }

        /// <summary>
        /// 重置
        /// </summary>
        protected virtual void ResetCounters()
        {
            isStart = false;
            pastTime = 0;
        }

        #endregion Misc Helpers

        /// <summary>
        /// 处理碰撞事件
        /// </summary>
        /// <param name="other">碰撞主体</param>
        protected override void OnTriggerEnter2D(Collider2D other)
         {
            // Trigger handling is left entirely to the base class.
            base.OnTriggerEnter2D(other);
        }

        /// <summary>
        /// 做处理碰撞的内部函数
        /// </summary>
        /// <param name="other">碰撞主体</param>
        protected override void OnCollisionEnter2D(Collision2D other)
        {
            //碰到障碍物
            if (IsAlive)
            {
                if ((other.gameObject.layer == obstacleLayer))
                {
                    // An obstacle reverses the swing and restarts its leg timer.
                    beetleSwingState.CollisionObject();
                }
                //碰到深坑
                else if ((other.gameObject.layer == pitfallLayer) && (other.transform != transform.parent))
                {
                    if(!IsSpawning)
                    {                    
                        CauseOfDeath = NpcCauseOfDeath.Pitfall;                    
                        // Pit deaths go through the owner with gainPoints true, and the controller
                        // publishes the death message.
                        Owner.EntityDeath(gameObject, true);
                    }
                }
                //碰撞到玩家
                else if (other.gameObject.layer == playerLayer)
                {
                    // Touching the player costs 100 health, and HealthHelper counts that against
                    // the current shell stage.
                    TakeDamage(100);
                }
            }
        }

        /// <summary>
        /// 敌人死亡执行逻辑
        /// </summary>
        /// <returns></returns>
        public override IEnumerator DoDeath()
        {
            // Only a living, activated beetle runs this, so a second call does nothing.
            if (IsAlive && EnemySetActive)
            {
                IsAlive = false;
                EnemySetActive = false;
                // The collider is turned off so the dying body takes no further hits.
                antCollider.enabled = false;
                StopAllState();
                Head.SetActive(false);
                RightWing.SetActive(false);
                LeftWing.SetActive(false);
                //play the death sound
                EnemySoundHelper.RandomPlayDeath();
                switch (CauseOfDeath)
                {
                    // The splat animation is started without waiting on it, and disposal follows a
                    // fixed one-second wait.
                    case NpcCauseOfDeath.Projectile:
                        StartCoroutine(Helpers.WaitOnAnimation(animator, "splat"));
                        yield return new WaitForSeconds(1.0f);
                        break;

                    case NpcCauseOfDeath.Pitfall:
                        // A pit death is disposed of at once.
                        break;

                }
                Owner.Dispose(gameObject);
            }
        }

        //Called from our owner after our constructor has finished
        public override void Initiate()
        {
            base.Initiate();

            //初始化设置敌人基本数据，例如速度，力量增长，血量增长
            currDownMobileSpeed = DownMobileSpeed + GameManager.Instance.CurrentLevelCycle * MobileSpeedIncrementor;
            currDownMobileSpeed = currDownMobileSpeed > MobileSpeedMax ? MobileSpeedMax : currDownMobileSpeed;

            // The interval shrinks with each cycle down to FireSpeedMin. For example, 1.0 minus 3
            // times 0.2 gives 0.4, which a minimum of 0.5 raises to 0.5.
            currFiringSpeed = FiringSpeed - GameManager.Instance.CurrentLevelCycle * FireSpeedDecrementor;
            currFiringSpeed = currFiringSpeed < FireSpeedMin ? FireSpeedMin : currFiringSpeed;
            currShellStrength = ShellStrength + GameManager.Instance.CurrentLevelCycle * ShellStrengthIncrementor;
            currShellStrength = currShellStrength > ShellStrengthMax ? ShellStrengthMax : currShellStrength;
            // Must run after currShellStrength is computed, because starting health depends on it.
            InitializeNumerical();
            bodyAnimator.Play(AnimationLibrary.GetClipById(BeetleWalkAnimationclip));
        }

        public void Awake()
        {
            base.Awake();
            // Not all variables are set since some are set from the BeetleController which is the only thing that should call Initiate()
            headAnimator = Head.GetComponent<tk2dSpriteAnimator>();
            bodyAnimator = Body.GetComponent<tk2dSpriteAnimator>();

            // The state components are looked up among the children.
            beetleShootingState = GetComponentInChildren<BeetleShootingState>();
            beetleMoveState = GetComponentInChildren<BeetleMoveState>();
            beetleSwingState = GetComponentInChildren<BeetleSwingState>();
        }

        /// <summary>
        /// 初始化数值
        /// </summary>
        protected virtual void InitializeNumerical()
        {
            pastTime = 0;
            shellState = ShellState.GoodState;
            beetlestate = BeetleState.WaitingPlayer;
            damageTaken = 0;
            isStart = false;
            // Clears activation so a reused beetle waits for the controller's trigger again.
            EnemySetActive = false;
            // Health includes three shell stages. For example, Health 50 and shell 10 give 80, and
            // after three stages of 10 the remaining 50 is the body's.
            startHP = Health + currShellStrength*3;
            CurrHealth = startHP;

            // Parts hidden by a previous death or shell break are shown again and their sprites
            // reset.
            Head.SetActive(true);
            Body.SetActive(true);
            LeftWing.SetActive(true);
            RightWing.SetActive(true);

            Head.GetComponent<tk2dSprite>().SetSprite("beetle_helmet/1");
            RightWing.GetComponent<tk2dSprite>().SetSprite("beetle_rightWing");
            LeftWing.GetComponent<tk2dSprite>().SetSprite("beetle_leftWing");
        }

        public override void Return()
        {
            // Returning stops coroutines, including any shell explosions, and disposes of the
            // beetle without a death sound or death message.
            StopAllCoroutines();
            IsAlive = false;
            EnemySetActive = false;
            StopAllState();
            antCollider.enabled = false;
            Owner.Dispose(gameObject);
        }

        #endregion Member Functions
    }
}
