/*
 * Drives a two-phase boss as a state machine that advances once per FixedUpdate while the boss is
 * alive and active. WaitingPlayer talks for a while, then the boss walks to one side. Phase1 fires
 * volleys from the gun on that side and, on each timer alarm, walks to the other side through
 * Phase1Walk. When the phase timer ends, the boss walks to its parent's x and jumps in
 * TransitionState. Phase2 jumps around that point dropping hazards, then jumps back to center,
 * fires the middle gun for a fixed time and loops to Phase1. The states share isStart and
 * pastTime, which ResetCounters clears on most hand-overs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using GarnoLin.Infinity.InGame.Utilities;
using Assets.Scripts.CameraBehaviours;
using GarnoLin.Infinity.InGame.Player;
using Assets.Utilities.MessageBus;

namespace GarnoLin.Infinity.InGame.Enemy
{
    public class EskiMouseAi : SoldierAntBossEntity
    {
        #region Gun Controller
        private EskiGunControl gunControl;
        #endregion

        #region Player Information
        private PlayerController player;
        #endregion

        #region HazardController
        /// <summary>
        /// Filled over several frames by Production, which Initiate calls first; MakeHazard draws
        /// hazards from it.
        /// </summary>
        private HazardController hazardController;
        #endregion

        #region Enum & constant varibles
        /// <summary>
        /// Sound ids passed to BossSoundHelpers for each behaviour.
        /// </summary>
        private const int FireWalk = 0;
        private const int Jump = 1;
        private const int Talk = 2;
        private const int Walk = 3;
        /// <summary>
        /// States in the order the fight runs. Death ends all updates, because FixedUpdate does
        /// nothing there.
        /// </summary>
        private enum MouseStates { WaitingPlayer, Phase1, Phase1Walk, TransitionState, Phase2, Phase2JumpDown, Phase2Finally, Death };
        /// <summary>
        /// Time a jump takes. It is both the wind-up timer in TransitionState and the divisor that
        /// turns a jump distance into a speed.
        /// </summary>
        private const float JumpTime = 0.7f;
        private MouseStates mouseState;
        /// <summary>
        /// Exclusive upper bound for the hazard after the first jump, so that roll picks only Coin
        /// or Bomb.
        /// </summary>
        private const int HazardMax = 2;
        #endregion

        #region EditorFields
        public int WalkAnimationClip;
        public int TalkAnimationClip;
        public int JumpAnimationClip;
        public int FireWalkAnimationClip;
        public int  DeathAnimationClip;
        public float WaitPlayerTime;
        public float Phase1Time;
        /// <summary>
        /// Each curr field holds its tuned value for the current level cycle. Initiate computes it
        /// from the editor value, its incrementor or decrementor, and its max or min.
        /// </summary>
        protected float currPhase1Time;
        public float Phase1TimeIncrementor;
        public float Phase1TimeMax;
        public float Phase1ShotFireInterval;
        protected float currPhase1ShotFireInterval;
        public float Phase1ShotFireIntervalDecrementor;
        public float Phase1ShotFireIntervalMin;
        public float Phase1BulletCount;
        protected float currPhase1BulletCount;
        public float Phase1BulletCountIncrementor;
        public float Phase1BulletCountMax;
        public float Phase1BulletSpread;
        protected float currPhase1BulletSpread;
        public float Phase1BulletSpreadIncrementor;
        public float Phase1BulletSpreadMax;
        public float Phase1BulletShotSpreadFireTime;
        protected float currPhase1BulletShotSpreadFireTime;
        public float Phase1BulletShotSpreadFireTimeDecrementor;
        public float Phase1BulletShotSpreadFireTimeMin;
        public float Phase2JumpTime;
        protected float currPhase2JumpTime;
        public float Phase2JumpTimeIncrementor;
        public float Phase2JumpTimeMax;
        public float Phase2JumpFrequency;
        protected float currPhase2JumpFrequency;
        public float Phase2JumpFrequencyIncrementor;
        public float Phase2JumpFrequencyMax;
        public float Phase2FinalShotTimeFrame;
        private float phase2FireTime;
        public float Phase2FinalShotBulletCount;
        protected float currPhase2FinalShotBulletCount;
        public float Phase2FinalShotBulletCountIncrementor;
        public float Phase2FinalShotBulletCountMax;
        public float Phase2FinalShotFireInterval;
        protected float currPhase2FinalShotFireInterval;
        public float Phase2FinalShotFireIntervalDecrementor;
        public float Phase2FinalShotFireIntervalMin;
        public float Phase1MoveDistance;
        public float Phase1MoveSpeed;
        public float Phase2RandomHorizontalRange;
        public float Phase2JumpMoveSpeed;
        #endregion

        #region State Counters
        /// <summary>
        /// Fixed-step time and first-entry flag shared by every state; ResetCounters clears them
        /// when a state's timer expires or the state hands over.
        /// </summary>
        protected float pastTime;
        protected bool isStart;
        #endregion

        #region Other Inner Veriables
        private float phase1FireTime;
        private int shootNumber;
        /// <summary>
        /// True while the boss stands on the left. It picks which gun Phase1Fire uses and which way
        /// the next Phase1 walk goes.
        /// </summary>
        private bool positionLeft = true;
        private bool enemyActive;
        /// <summary>
        /// Read by EskiMouseController, which moves the boss only while this is true.
        /// </summary>
        public bool EnemySetActive
        {
            get { return enemyActive; }
            set { enemyActive = value; }
        }
        private bool waitingPlayersEnd;
        public BossSoundHelper BossSoundHelpers;
        private EnemyMoveBaseState enemyMoveBaseState;
        private PhaseTimeBaseHelper phaseTimeBaseHelper;
        private tk2dSpriteAnimator bossAnimator;
        private CameraShake cameraShake;

        /// <summary>
        /// Second argument of the Phase2 timer: the jump time divided by the jump frequency.
        /// </summary>
        private float jumpAgainTime;
        private float jumpOffset;
        /// <summary>
        /// Set when a jump starts and cleared on landing, so each landing shakes the camera once.
        /// </summary>
        private bool nofallGround = false;
        /// <summary>
        /// Hazard kind for the next alarm jump in Phase2, chosen by the previous JumpHelper call.
        /// </summary>
        private int hazardKind;
        #endregion
        #region Main State
        /// <summary>
        /// Runs one state step per physics tick; nothing runs once IsAlive or EnemySetActive is
        /// false.
        /// </summary>
        protected virtual void FixedUpdate()
        {
            if (IsAlive && EnemySetActive)
            {
                switch (mouseState)
                {
                    case MouseStates.WaitingPlayer:
                        WaitingPlayerHelper();
                        break;
                    case MouseStates.Phase1:
                        Phase1Helper();
                        break;
                    case MouseStates.Phase1Walk:
                        Phase1WalkHelper();
                        break;
                    case MouseStates.TransitionState:
                        TransitionStateHelper();
                        break;
                    case MouseStates.Phase2:
                        Phase2Helper();
                        break;
                    case MouseStates.Phase2JumpDown:
                        Phase2JumpDownHelper();
                        break;
                    case MouseStates.Phase2Finally:
                        Phase2FinallyHelper();
                        break;
                    case MouseStates.Death:
                        break;
                }
            }
        }
        #endregion

        #region Sub State
        /// <summary>
        /// Starts the talk animation and sound loop on first entry. After WaitPlayerTime it enables
        /// the boss collider, which is off since InitializeNumerical, and walks left half of
        /// Phase1MoveDistance, which puts the boss on the left side for Phase1.
        /// </summary>
        private void WaitingPlayerHelper()
        {
            if (!isStart)
            {
                isStart = true;
                bossAnimator.Play(bossAnimator.GetClipById(TalkAnimationClip));
                BossSoundHelpers.LoopPlayBossSound(Talk);
            }
            
            if (TimerHelper(WaitPlayerTime))
            {
                bossCollider2D.enabled = true;
                BossSoundHelpers.Stop();
                bossAnimator.Play(bossAnimator.GetClipById(WalkAnimationClip));
                BossSoundHelpers.LoopPlayBossSound(Walk);
                enemyMoveBaseState.Play(Phase1MoveDistance * 0.5f, 0.0f, Phase1MoveSpeed, 0.0f, Vector3.left);
                positionLeft = true;
                BossSoundHelpers.Stop();
                mouseState = MouseStates.Phase1;
            }
            
        }

        /// <summary>
        /// Every branch waits for the current walk to finish. On first entry it starts the phase
        /// timer with currPhase1Time and currPhase1BulletShotSpreadFireTime and begins firing.
        /// Finished then ends the phase, and Alarm ends one volley and sends the boss walking to
        /// the other side. isStart stays true through that walk, so coming back here resumes the
        /// same phase timer instead of restarting it.
        /// </summary>
        private void Phase1Helper()
        {
            if (enemyMoveBaseState.Finished)
            {
                if (!isStart)
                {
                    isStart = true;
            
                    BossSoundHelpers.Stop();
                    phaseTimeBaseHelper.Play(currPhase1Time, currPhase1BulletShotSpreadFireTime);
                    bossAnimator.Play(bossAnimator.GetClipById(FireWalkAnimationClip));
                    BossSoundHelpers.LoopPlayBossSound(FireWalk);
                    StartCoroutine(Phase1Fire());
                }
                else if (phaseTimeBaseHelper.Finished)
                {
                    // Stopping coroutines ends Phase1Fire, so no more shots are queued during the
                    // walk to center.
                    StopAllCoroutines();
                    gunControl.StopAllGun();
                    ResetCounters();
                    MoveToCenter();
                    mouseState= MouseStates.TransitionState;
                }
                else if (phaseTimeBaseHelper.Alarm)
                {
                    StopAllCoroutines();
                    gunControl.StopAllGun();
                    BossSoundHelpers.Stop();
                    mouseState = MouseStates.Phase1Walk;
                    bossAnimator.Play(bossAnimator.GetClipById(WalkAnimationClip));
                    BossSoundHelpers.LoopPlayBossSound(Walk);
                    if (positionLeft)
                    {
                        enemyMoveBaseState.Play(Phase1MoveDistance, 0.0f, Phase1MoveSpeed, 0.0f, Vector3.right);
                        positionLeft = false;
                    }
                    else
                    {
                        enemyMoveBaseState.Play(Phase1MoveDistance, 0.0f, Phase1MoveSpeed, 0.0f, Vector3.left);
                        positionLeft = true;
                    }
                }
            }
            
        }

        /// <summary>
        /// The phase timer keeps running during the walk, so the phase can end mid-walk. After the
        /// walk, Alarm is cleared here so Phase1Helper does not turn the boss around again at once.
        /// </summary>
        private void Phase1WalkHelper()
        {
            if (phaseTimeBaseHelper.Finished)
            {
                StopAllCoroutines();
                gunControl.StopAllGun();
                ResetCounters();
                MoveToCenter();
                mouseState = MouseStates.TransitionState;
            }
            if (enemyMoveBaseState.Finished)
            {
                BossSoundHelpers.Stop();
                mouseState = MouseStates.Phase1;
                phaseTimeBaseHelper.Alarm = false;
                bossAnimator.Play(bossAnimator.GetClipById(FireWalkAnimationClip));
                BossSoundHelpers.LoopPlayBossSound(FireWalk);
                StartCoroutine(Phase1Fire());
            }
        }

        /// <summary>
        /// The center is the parent's x, and only the horizontal gap is walked; a zero gap gives a
        /// left move of zero distance.
        /// </summary>
        private void MoveToCenter()
        {
            bossAnimator.Play(bossAnimator.GetClipById(WalkAnimationClip));
            BossSoundHelpers.LoopPlayBossSound(Walk);
            
            Vector3 move = (transform.parent.position - transform.position);
            float moveDistance = Math.Abs(move.x);
            if (move.x > 0.0f)
            {
                move = Vector3.right;
            }
            else
            {
                move = Vector3.left;
            }
            enemyMoveBaseState.Play(moveDistance, 0.0f, Phase1MoveSpeed, 0.0f, move);
        }
        /// <summary>
        /// The speed is chosen so the jump always takes JumpTime: a 2.1 unit gap gives 2.1 / 0.7 =
        /// 3 units per second. The result is written into the public Phase2JumpMoveSpeed.
        /// </summary>
        private void JumpToCenter()
        {
            Vector3 move = (transform.parent.position - transform.position);
            float moveDistance = Math.Abs(move.x);
            if (move.x > 0.0f)
            {
                move = Vector3.right;
            }
            else
            {
                move = Vector3.left;
            }
            Phase2JumpMoveSpeed = moveDistance / JumpTime;
            enemyMoveBaseState.Play(moveDistance, 0.0f, Phase2JumpMoveSpeed, 0.0f, move);
            nofallGround = true;
        }

        /// <summary>
        /// Runs after MoveToCenter's walk ends. TimerHelper resets isStart when it fires, so
        /// Phase2Helper starts its own timer on entry.
        /// </summary>
        private void TransitionStateHelper()
        {
            
            if(enemyMoveBaseState.Finished)
            {
                if (!isStart)
                {
                    BossSoundHelpers.Stop();
                    isStart = true;
                    bossAnimator.Play(bossAnimator.GetClipById(JumpAnimationClip));
                    BossSoundHelpers.Play(Jump);
                }
                // After JumpTime of fixed steps, the camera shakes, a Coin or Bomb drops at the
                // spot and the first Phase2 jump begins.
                if (TimerHelper(JumpTime))
                {
                    cameraShake.BossCameraShake();
                    StartCoroutine(MakeHazard((HazardController.HazardKinds)UnityEngine.Random.Range(0, HazardMax)));
                    JumpHelper();
                    mouseState = MouseStates.Phase2;
                }
            }
        }

        /// <summary>
        /// Every check waits for the current jump to land. The first landing starts the phase timer
        /// with currPhase2JumpTime and jumpAgainTime. Each Alarm starts another random jump and
        /// drops the hazard picked at the previous jump. Finished sends the boss back to its
        /// parent's x.
        /// </summary>
        private void Phase2Helper()
        {
            if (enemyMoveBaseState.Finished)
            {
                // Shakes on landing unless a shake is already running, then switches to the
                // fire-walk animation.
                if(nofallGround)
                {
                    if(!cameraShake.IsShaking)
                    {
                        cameraShake.BossCameraShake();
                    }
                    nofallGround = false;
                    bossAnimator.Play(bossAnimator.GetClipById(FireWalkAnimationClip));
                    BossSoundHelpers.Play(FireWalk);
                }

                if (!isStart)
                {
                    isStart = true;
                    phaseTimeBaseHelper.Play(currPhase2JumpTime, jumpAgainTime);
                }
                if (phaseTimeBaseHelper.Finished)
                {
                    bossAnimator.Play(bossAnimator.GetClipById(JumpAnimationClip));
                    BossSoundHelpers.Stop();
                    BossSoundHelpers.Play(Jump);
                    JumpToCenter();
                    ResetCounters();
                    mouseState = MouseStates.Phase2JumpDown;
                }
                if (phaseTimeBaseHelper.Alarm)
                {
                    bossAnimator.Play(bossAnimator.GetClipById(JumpAnimationClip));
                    BossSoundHelpers.Stop();
                    BossSoundHelpers.Play(Jump);
                    StartCoroutine(MakeHazard((HazardController.HazardKinds)hazardKind));
                    JumpHelper();
                    phaseTimeBaseHelper.Alarm = false;
                }
            }
        }

        /// <summary>
        /// After landing at center it starts the middle gun, whose fire speed was set in
        /// InitializeNumerical, and hands over to Phase2Finally with fresh counters.
        /// </summary>
        private void Phase2JumpDownHelper()
        {
            if (enemyMoveBaseState.Finished)
            {
                if (!cameraShake.IsShaking&&nofallGround)
                {
                    nofallGround = false;
                    cameraShake.BossCameraShake();
                }
                bossAnimator.Play(bossAnimator.GetClipById(FireWalkAnimationClip));
                BossSoundHelpers.LoopPlayBossSound(FireWalk);
                gunControl.MiddleGunFire();
                ResetCounters();
                mouseState = MouseStates.Phase2Finally;
            }
        }

        /// <summary>
        /// After Phase2FinalShotTimeFrame it stops the guns and repeats the WaitingPlayer exit:
        /// walk left half the move distance and re-enter Phase1. Phase1's timer restarts because
        /// TimerHelper cleared isStart.
        /// </summary>
        private void Phase2FinallyHelper()
        {
            if (TimerHelper(Phase2FinalShotTimeFrame))
            {
                gunControl.StopAllGun();
                bossAnimator.Play(bossAnimator.GetClipById(WalkAnimationClip));
                BossSoundHelpers.Stop();
                BossSoundHelpers.LoopPlayBossSound(Walk);
                enemyMoveBaseState.Play(Phase1MoveDistance * 0.5f, 0.0f, Phase1MoveSpeed, 0.0f, Vector3.left);
                positionLeft = true;
                mouseState = MouseStates.Phase1;
            }
        }
        #endregion

        #region Utility functions
        /// <summary>
        /// Jumps to a random x within Phase2RandomHorizontalRange of the parent and picks the next
        /// alarm's hazard from all three kinds. Example: parent at 0, offset 1.5 and boss at -0.5
        /// give a 2.0 jump to the right at 2.0 / 0.7 ≈ 2.86 units per second. If the gap is exactly
        /// zero, the boss jumps right by range times JumpTime instead; a range of 2 gives 1.4
        /// units, so it never stays put.
        /// </summary>
        private void JumpHelper()
        {
            jumpOffset = UnityEngine.Random.Range(-Phase2RandomHorizontalRange, Phase2RandomHorizontalRange);
            // Integer Random.Range excludes its maximum, hence the + 1 to include Pitfall.
            hazardKind = UnityEngine.Random.Range(0, (int)HazardController.HazardKinds.Pitfall + 1);
            float targetDistance = transform.parent.position.x + jumpOffset - transform.position.x;
            Vector3 move;
            if (targetDistance > 0.0f)
            {
                move = Vector3.right;
            }
            else if(targetDistance < 0.0f)
            {
                move = Vector3.left;
            }
            else
            {
                targetDistance = Phase2RandomHorizontalRange * JumpTime;
                move = Vector3.right;
            }
            targetDistance = Math.Abs(targetDistance);
            Phase2JumpMoveSpeed = targetDistance / JumpTime;
            enemyMoveBaseState.Play(targetDistance, 0.0f, Phase2JumpMoveSpeed, 0.0f, move);
            nofallGround = true;
        }

        /// <summary>
        /// Places the hazard at the boss's position as it stands at the end of the frame, then
        /// shows it.
        /// </summary>
        IEnumerator MakeHazard(HazardController.HazardKinds kind)
        {
            yield return new WaitForEndOfFrame();
            GameObject hazard = hazardController.GetOneHazard(kind);
            hazard.transform.position = transform.position;
            hazard.SetActive(true);
        }

        /// <summary>
        /// Fires one shot per interval while the count is below currPhase1BulletCount. The count is
        /// a float, so 3.5 gives four shots (0 to 3). The side is read again for each shot.
        /// </summary>
        IEnumerator Phase1Fire()
        {
            shootNumber = 0;
            while (shootNumber < currPhase1BulletCount)
            {
                if(positionLeft)
                {
                    gunControl.LeftGun.Play(4 * currPhase1BulletSpread, 500.00f, currPhase1BulletSpread);
                }
                else
                {
                    gunControl.RightGun.Play(4 * currPhase1BulletSpread, 500.00f, currPhase1BulletSpread);
                }
                
                shootNumber++;
                yield return new WaitForSeconds(currPhase1ShotFireInterval);
            }
        }
        #endregion

        #region Common Utility

        /// <summary>
        /// Caches the camera shake and each helper from child objects. The states use them without
        /// null checks, so they have to exist below this object.
        /// </summary>
        public void Awake()
        {
            base.Awake();
            player = PlayerController.Instance;
            cameraShake = GameObject.FindObjectOfType<CameraShake>();
            bossAnimator = GetComponentInChildren<tk2dSpriteAnimator>();
            phaseTimeBaseHelper = GetComponentInChildren<PhaseTimeBaseHelper>();
            enemyMoveBaseState = GetComponentInChildren<EnemyMoveBaseState>();
            gunControl = GetComponentInChildren<EskiGunControl>();
            hazardController = GetComponentInChildren<HazardController>();
        }

        /// <summary>
        /// Production comes first, so the hazard pool starts filling before the fight. Each rising
        /// value is base plus CurrentLevelCycle times its step, capped at its max: Phase1Time 10,
        /// step 2 and max 15 at cycle 3 give 16, capped to 15. Falling values, such as fire
        /// intervals, are floored at their minimum instead.
        /// </summary>
        public override void Initiate()
        {
            hazardController.Production();
            base.Initiate();
            CurrHealth = Health + GameManager.Instance.CurrentLevelCycle * DifficultyLevelHealthIncrease;
            CurrWorth = Worth + GameManager.Instance.CurrentLevelCycle * WorthValueIncrementor;

            currPhase1Time = Phase1Time + GameManager.Instance.CurrentLevelCycle * Phase1TimeIncrementor;
            currPhase1Time = currPhase1Time > Phase1TimeMax ? Phase1TimeMax : currPhase1Time;

            currPhase1ShotFireInterval = Phase1ShotFireInterval - GameManager.Instance.CurrentLevelCycle * Phase1ShotFireIntervalDecrementor;
            currPhase1ShotFireInterval = currPhase1ShotFireInterval < Phase1ShotFireIntervalMin ? Phase1ShotFireIntervalMin : currPhase1ShotFireInterval;

            currPhase1BulletCount = Phase1BulletCount + GameManager.Instance.CurrentLevelCycle * Phase1BulletCountIncrementor;
            currPhase1BulletCount = currPhase1BulletCount > Phase1BulletCountMax ? Phase1BulletCountMax : currPhase1BulletCount;

            currPhase1BulletSpread = Phase1BulletSpread + GameManager.Instance.CurrentLevelCycle * Phase1BulletSpreadIncrementor;
            currPhase1BulletSpread = currPhase1BulletSpread > Phase1BulletSpreadMax ? Phase1BulletSpreadMax : currPhase1BulletSpread;

            currPhase1BulletShotSpreadFireTime = Phase1BulletShotSpreadFireTime - GameManager.Instance.CurrentLevelCycle * Phase1BulletShotSpreadFireTimeDecrementor;
            currPhase1BulletShotSpreadFireTime = currPhase1BulletShotSpreadFireTime < Phase1BulletShotSpreadFireTimeMin ? Phase1BulletShotSpreadFireTimeMin : currPhase1BulletShotSpreadFireTime ;

            currPhase2JumpTime = Phase2JumpTime + GameManager.Instance.CurrentLevelCycle * Phase2JumpTimeIncrementor;
            currPhase2JumpTime = currPhase2JumpTime > Phase2JumpTimeMax ? Phase2JumpTimeMax : currPhase2JumpTime;

            currPhase2JumpFrequency = Phase2JumpFrequency + GameManager.Instance.CurrentLevelCycle * Phase2JumpFrequencyIncrementor;
            currPhase2JumpFrequency = currPhase2JumpFrequency > Phase2JumpFrequencyMax ? Phase2JumpFrequencyMax : currPhase2JumpFrequency;

            currPhase2FinalShotBulletCount = Phase2FinalShotBulletCount + GameManager.Instance.CurrentLevelCycle * Phase2FinalShotBulletCountIncrementor;
            currPhase2FinalShotBulletCount = currPhase2FinalShotBulletCount > Phase2FinalShotBulletCountMax ? Phase2FinalShotBulletCountMax : currPhase2FinalShotBulletCount;


            currPhase2FinalShotFireInterval = Phase2FinalShotFireInterval - GameManager.Instance.CurrentLevelCycle * Phase2FinalShotFireIntervalDecrementor;
            currPhase2FinalShotFireInterval = currPhase2FinalShotFireInterval < Phase2FinalShotFireIntervalMin ? Phase2FinalShotFireIntervalMin : currPhase2FinalShotFireInterval;
            InitializeNumerical();
        }

        /// <summary>
        /// Resets the boss to WaitingPlayer with the guns off and the collider disabled.
        /// jumpAgainTime is currPhase2JumpTime divided by currPhase2JumpFrequency, for example 12 /
        /// 4 = 3; a frequency of zero gives float infinity rather than an error.
        /// </summary>
        protected virtual void InitializeNumerical()
        {
            bossAnimator.Play(bossAnimator.GetClipById(TalkAnimationClip));
            IsAlive = true;
            EnemySetActive = true;
            gunControl.SetMiddleGunFireSpeed(currPhase2FinalShotFireInterval);
            mouseState = MouseStates.WaitingPlayer;
            phase2FireTime = currPhase2FinalShotBulletCount * currPhase2FinalShotFireInterval;
            ResetCounters();
            shootNumber = 0;
            gunControl.StopAllGun();
            jumpAgainTime = currPhase2JumpTime / currPhase2JumpFrequency;
            bossCollider2D.enabled = false;
            waitingPlayersEnd = false;
        }

        #endregion

        #region Death Function
        /// <summary>
        /// DeathHelper stops the fight, then EnemySetActive is turned back on so
        /// EskiMouseController keeps moving the body during the 2.5 second explosion show, and off
        /// again before the owner disposes of it. The sprite fades over 2 seconds while an
        /// explosion spawns every 0.15 seconds at a random point within one unit, at z -0.15.
        /// </summary>
        public override IEnumerator DoDeath()
        {
            DeathHelper();
            EnemySetActive = true;
            bossAnimator.Play(bossAnimator.GetClipById(DeathAnimationClip));
            StartCoroutine(Helpers.Fade(bossAnimator.Sprite, 1.0f, 0.0f, 2.0f));
            Vector3 pos = Vector3.zero;
            float startTime = Time.time;
            bool isEndExpPlaying = false;
            while (Time.time - startTime < 2.5f)
            {
                pos = UnityEngine.Random.insideUnitSphere;
                pos.z = -0.15f;
                GameObject go = Instantiate(ExplosionPrefab);
                go.transform.parent = gameObject.transform;
                go.transform.localPosition = pos;
                // The explosion sound restarts on every tick for the first 1.2 seconds, then plays
                // once more.
                if (Time.time - startTime < 1.2)
                {
                    EnemySoundHelper.SecondaryExplosionAudioSource.clip = EnemySoundHelper.AudioClips[1];
                    EnemySoundHelper.SecondaryExplosionAudioSource.Play();
                }
                else if (!isEndExpPlaying)
                {
                    isEndExpPlaying = true;
                    EnemySoundHelper.SecondaryExplosionAudioSource.clip = EnemySoundHelper.AudioClips[1];
                    EnemySoundHelper.SecondaryExplosionAudioSource.Play();
                }
                yield return new WaitForSeconds(0.15f);
            }
            EnemySetActive = false;
            Owner.Dispose(gameObject);
        }

        /// <summary>
        /// Halts the state machine and every helper; both DoDeath and Return use it.
        /// </summary>
        public virtual void DeathHelper()
        {
            bossCollider2D.enabled = false;
            mouseState = MouseStates.Death;
            IsAlive = false;
            IsActive = false;
            EnemySetActive = false;
            StopAllCoroutines();
            bossAnimator.Stop();
            hazardController.HideAll();
            gunControl.StopAllGun();
            phaseTimeBaseHelper.Stop();
            enemyMoveBaseState.Stop();
            BossSoundHelpers.StopAllBossSound();
        }

        #endregion

        #region Timer Utilities
        /// <summary>
        /// Adds one fixed step per call and returns true on the first call after pastTime reaches
        /// the given time, resetting the shared counters. With a 0.02 step and a time of 0.7, that
        /// is about the 36th call. Only one state may call it per tick.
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
            pastTime = 0.0f;
        }
        #endregion

        #region Physics Overrides
        protected override void OnTriggerEnter2D(Collider2D other)
        {
            base.OnTriggerEnter2D(other);
        }

        protected override void OnCollisionEnter2D(Collision2D other)
        {
            base.OnCollisionEnter2D(other);
        }

        /// <summary>
        /// Empty and with no base call, so the base class's exit handling does not run for this
        /// boss.
        /// </summary>
        protected override void OnTriggerExit2D(Collider2D other)
        {
            
        }
        #endregion

        /// <summary>
        /// Stops the fight and its helpers before the base return.
        /// </summary>
        public override void Return()
        {
            DeathHelper();
            base.Return();
        }
    }
}
