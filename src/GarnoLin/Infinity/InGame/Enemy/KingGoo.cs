/*
 * Three-phase boss run as a state machine that FixedUpdate ticks. After a wait, phase 1 summons
 * waves of minions through KingGooProductionFactory. Phase 2 swings and fires volleys from the
 * side guns. The boss then rises amid explosions and returns to its start point. In phase 3 it
 * alternates between moving to random points and firing the middle guns. Each phase change happens
 * when health falls to a set fraction of the starting health. One shared pastTime/isStart pair,
 * cleared by ResetCounters, serves as every phase's timer and first-tick flag, so each transition
 * resets it. Initiate must run first, because it scales the tuning to the level cycle and sets the
 * thresholds.
 */
using System;
using System.Collections;
using GarnoLin.Infinity.InGame.Utilities;
using Assets.Utilities;
using Assets.Utilities.MessageBus;
using UnityEngine;

namespace GarnoLin.Infinity.InGame.Enemy
{
    public class KingGoo : SoldierAntBossEntity
    {
        private const float showLastBossOverTime = 5f; 
        private const int P1Loop = 0;
        private const int P2Loop = 1;
        private const int P3Loop = 2;
        private const int Poke = 3;
        private const float OneShootTime = 0.5f;
        private const int P3ShootType = 3;

        public int GooP1BodyIdleAnimationClip;
        public int GooP1HandPointAnimationClip;
        public int GooP2AttackAnimationClip;
        public int GooP3AttackAnimationClip;
        public int DeathAnimationClip;

        private enum KingGooStates
        {
            WaitingPlayer,
            Phase1,
            Phase1Summon,
            Phase2,
            MoveToCenter,
            P2TransitionP3,
            Phase3,
            Phase3Shoot,
            Death,
        }
        /// <summary>
        /// Seconds, counted in FixedUpdate ticks by TimerHelper, spent in WaitingPlayer before
        /// phase 1 begins.
        /// </summary>
        public float WaitPlayerTime;

        //phase1Param
        public float Phase1SummonFrequency;
        /// <summary>
        /// The curr* fields hold Initiate's level-scaled and clamped copies of the matching public
        /// values, and the phases read only these.
        /// </summary>
        protected float currPhase1BeeSummonFrequency;
        public float Phase1SummonFrequencyDecrementor;
        public float Phase1SummonFrequencyMin;

        //phase2Param
        public float Phase2HorizontalMovementspeed;
        protected float currPhase2HorizontalMovementspeed;
        public float Phase2HorizontalMovementSpeedIncrementor;
        public float Phase2HorizontalMovementSpeedMax;

        /// <summary>
        /// A fraction of the starting health, not an absolute value; InitializeNumerical turns it
        /// into p2Health.
        /// </summary>
        public float Phase2HealthPercentage;

        public float Phase2BigFireInterval;
        protected float currPhase2BigFireInterval;
        public float Phase2BigFireIntervalDecrementor;
        public float Phase2BigFireIntervalMin;

        public float Phase2ShotFireInterval;
        protected float currPhase2ShotFireInterval;
        public float Phase2ShotFireIntervalDecrementor;
        public float Phase2ShotFireIntervalMin;

        public float Phase2BulletCount;
        protected float currPhase2BulletCount;
        public float Phase2BulletCountIncrementor;
        public float Phase2BulletCountMax;

        public float Phase2BulletSpread;
        protected float currPhase2BulletSpread;
        public float Phase2BulletSpreadIncrementor;
        public float Phase2BulletSpreadMax;

        //phase3Param

        public float Phase3HealthPercentage;


        public float Phase3Movementspeed;
        protected float currPhase3Movementspeed;
        public float Phase3MovementSpeedIncrementor;
        public float Phase3MovementSpeedMax;

        public float Phase3BulletCount;
        protected float currPhase3BulletCount;
        public float Phase3BulletCountIncrementor;
        public float Phase3BulletCountMax;

        /// <summary>
        /// Length of one phase 3 cycle, counted from the moment a new point is picked, so it
        /// includes travel time as well as firing.
        /// </summary>
        public float Phase3BulletShotSpreadFireTime;
        public float Phase3GunRotationSpeed;

        /// <summary>
        /// Half-width of the horizontal range and depth of the vertical range below the parent that
        /// P3FindPoint picks from.
        /// </summary>
        public float RandomHorizontal;
        public float RandomVertical;

        /// <summary>
        /// A single timer and first-tick flag shared by all states; TimerHelper and ResetCounters
        /// clear both together.
        /// </summary>
        protected float pastTime;
        protected bool isStart;

        private int shootNumber;
        private bool enemyActive;
        private EnemyMoveBaseState enemyMoveBaseState;
        private SwingDicBaseState swingDicBaseState;
        private KingGooProductionFactory kingGooProductionFactory;
        private KingGooGunControl kingGooGunControl;

        public tk2dSpriteAnimator P1HeadAnimator;
        public tk2dSpriteAnimator P1LeftHandAnimator;
        public tk2dSpriteAnimator P1RightHandAnimator;
        public tk2dSpriteAnimator P2HeadAnimator;

        public BossSoundHelper BossSoundHelpers;

        private KingGooStates kingGooState = KingGooStates.WaitingPlayer;
        /// <summary>
        /// The state FixedUpdate switches to once the MoveToCenter movement reports Finished.
        /// </summary>
        private KingGooStates stateAfterMove = KingGooStates.WaitingPlayer;

        /// <summary>
        /// Absolute health thresholds for entering phase 2 and the phase 3 transition, fixed when
        /// InitializeNumerical runs.
        /// </summary>
        private float   p2Health;
        private float   p3Health;

        /// <summary>
        /// Offset from the parent that MoveToCenter returns to; WaitingPlayerHelper replaces this
        /// default with the boss's actual offset.
        /// </summary>
        private Vector3 firePosition = new Vector3(0, 5, 0);

        public bool EnemySetActive
        {
            get { return enemyActive; }
            set { enemyActive = value; }
        }

        protected virtual void FixedUpdate()
        {
            // After DeathHelper, IsAlive is false, so nothing here runs even though LastBossDie
            // sets EnemySetActive back to true.
            if (IsAlive && EnemySetActive)
            {
                // Phase1Summon and Death have no case, so the boss idles in those states.
                switch (kingGooState)
                {
                    case KingGooStates.WaitingPlayer:
                        WaitingPlayerHelper();
                        break;

                    case KingGooStates.Phase1:
                        Phase1Helper();
                        break;
                    case KingGooStates.MoveToCenter:
                        // Only waits for the movement started by MoveToCenter, then enters
                        // stateAfterMove with isStart already cleared.
                        if (enemyMoveBaseState.Finished)
                        {
                            kingGooState = stateAfterMove;
                        }
                        break;
                    case KingGooStates.Phase2:
                        Phase2Helper();
                        break;
                    case KingGooStates.P2TransitionP3:
                        P2TransitionP3Helper();
                        break;
                    case KingGooStates.Phase3:
                        Phase3Helper();
                        break;
                    case KingGooStates.Phase3Shoot:
                        P3MoveShot();
                        break;
                }
            }
        }

        private void WaitingPlayerHelper()
        {
            if (TimerHelper(WaitPlayerTime))
            {
                kingGooState = KingGooStates.Phase1;
                // Records the spawn offset from the parent so that MoveToCenter can later return
                // the boss to this spot.
                firePosition = transform.position - transform.parent.position;
            }
        }

		private IEnumerator ProduceSmallEnemy()
        {
            yield return new WaitForEndOfFrame();
            kingGooProductionFactory.Production();
            StartCoroutine(kingGooProductionFactory.PutEnemys());
        }

        public void Phase1Helper()
        {
            

            // Entry block runs on the first tick of the phase, because the transition into it
            // cleared isStart through TimerHelper.
            if (!isStart)
            {
                isStart = true;
                P1AnimatedHelper(true);
                P1LeftHandAnimator.Play(P1LeftHandAnimator.GetClipById(GooP1HandPointAnimationClip));
                P1RightHandAnimator.Play(P1LeftHandAnimator.GetClipById(GooP1HandPointAnimationClip));
                StartCoroutine(PokeSoundHelper());
            }

            // Stopping this object's coroutines also ends PokeSoundHelper and any PutEnemys
            // started here, and Stop returns the minions of the current wave; ResetCounters lets
            // Phase2Helper's entry block run on the next tick.
            if (CurrHealth <= p2Health)
            {
                BossSoundHelpers.StopBossBackGroundSound();
                StopAllCoroutines();
                kingGooProductionFactory.Stop();
                ResetCounters();
                kingGooState = KingGooStates.Phase2;
            }
            if (TimerHelper(currPhase1BeeSummonFrequency))
            {
                // TimerHelper has just cleared isStart; setting it again keeps the entry block
                // from replaying the animations on the next tick.
                isStart = true;
                kingGooProductionFactory.Production();
                StartCoroutine(kingGooProductionFactory.PutEnemys());
            }
        }

        protected override void TakeDamage(float dmg)
        {
            CurrHealth -= dmg;

            if (CurrHealth <= 0.0f)
            {
                // DeathHelper calls StopAllCoroutines, so it must come before LastBossDie starts,
                // or it would kill that coroutine at once.
                DeathHelper();
                StartCoroutine(LastBossDie());
            }
            else
            {
                EnemySoundHelper.PlayHitAudio();
                Flasher.OnHit ();
            }
        }

        /// <summary>
        /// Spawns an explosion about every 0.15 s for 2.5 s, which comes to about 17 bursts. For
        /// the first 1.2 s clip 0 restarts with each burst, and after that clip 1 plays once. The
        /// coroutine then shows the final-boss overlay, waits 5 s, and reports the death to the
        /// owner with gainPoints true.
        /// </summary>
        private IEnumerator LastBossDie()
        {
            
            EnemySetActive = true;
            P1HeadAnimator.Play(P1HeadAnimator.GetClipById(DeathAnimationClip));
            StartCoroutine(Infinity.InGame.Utilities.Helpers.Fade(P1HeadAnimator.Sprite, 1, 0, 2.0f));
            Vector3 pos = Vector3.zero;
            float startTime = Time.time;
            bool isEndExpPlaying = false;
            while (Time.time - startTime < 2.5f)
            {
                pos = UnityEngine.Random.insideUnitSphere;
                pos.z = -0.15f;
                GameObject go = Instantiate(ExplosionPrefab);
                go.transform.parent = gameObject.transform;
                // A random point within 1 unit around local (0,4,0), with z fixed at -0.15.
                go.transform.localPosition = pos + new Vector3(0,4,0);
                if (Time.time - startTime < 1.2)
                {
                    EnemySoundHelper.SecondaryExplosionAudioSource.clip = EnemySoundHelper.AudioClips[0];
                    EnemySoundHelper.SecondaryExplosionAudioSource.Play();
                }
                else if(isEndExpPlaying == false)
                {
                    isEndExpPlaying = true;
                    EnemySoundHelper.SecondaryExplosionAudioSource.clip = EnemySoundHelper.AudioClips[1];
                    EnemySoundHelper.SecondaryExplosionAudioSource.Play();
                }
                yield return new WaitForSeconds(0.15f);
            }
            MessageBus.Instance.PublishMessage(new ShowFinalBossDieOverlayMessage());
            yield return new WaitForSeconds(5f);
            EnemySetActive = false;
            Owner.EntityDeath (gameObject, true);
            
        }

        private IEnumerator PokeSoundHelper()
        {
            // The loop ends when the hand clip stops playing, or when a phase change calls
            // StopAllCoroutines.
            while (P1RightHandAnimator.IsPlaying(P1LeftHandAnimator.GetClipById(GooP1HandPointAnimationClip)))
            {
                BossSoundHelpers.BossBackGroundSound.PlayOneShot(BossSoundHelpers.AudioClips[Poke]);
                yield return new WaitForSeconds(0.4f);
            }
        }

		IEnumerator WaitOpenCollider ()
		{
			yield return new WaitForSeconds (3f);
			bossCollider2D.enabled = true;
		}

        /// <summary>
        /// Sends the boss back to parent + firePosition at three times the phase 2 speed on both
        /// axes, and sets nextState to follow once the move ends.
        /// </summary>
        private void MoveToCenter(KingGooStates nextState)
        {
            kingGooState = KingGooStates.MoveToCenter;
            // Example: parent at (0,0,0), firePosition (0,5,0) and boss at (2,8,0) give offset
            // (-2,-3,0), so the move is 2 along x and 3 along y.
            Vector3 offset = transform.parent.position + firePosition - transform.position;
            enemyMoveBaseState.Play( Math.Abs(offset.x), Math.Abs(offset.y),
                currPhase2HorizontalMovementspeed*3, 
                currPhase2HorizontalMovementspeed*3, ( offset).normalized);
            stateAfterMove = nextState;

        }

        void Phase2Helper()
        {
            // Switches the visuals to the phase 2 head, starts the swing and fires the first
            // volley at once.
            if (!isStart)
            {
                isStart = true;
                P1AnimatedHelper(false);
                P2HeadAnimator.Play(P2HeadAnimator.GetClipById(GooP2AttackAnimationClip));
                swingDicBaseState.Play();
                StartCoroutine(Phase2Fire());
            }

            // Stopping every coroutine also cuts off a volley that is still in progress, and
            // StopAllGun silences the guns.
            if (CurrHealth <= p3Health)
            {

                ResetCounters();
                StopAllCoroutines();
                swingDicBaseState.Stop();
				kingGooGunControl.StopAllGun ();
                kingGooState = KingGooStates.P2TransitionP3;
            }

            // The timer counts from the end of the previous interval, so this fires one volley per
            // currPhase2BigFireInterval.
            if (TimerHelper(currPhase2BigFireInterval))
            {
                isStart = true;
                StartCoroutine(Phase2Fire());
            }
        }

        /// <summary>
        /// Fires both side guns currPhase2BulletCount times, pausing currPhase2ShotFireInterval
        /// between shots. Example: a count of 5 and an interval of 0.3 give 5 paired shots over
        /// about 1.5 s. The shared shootNumber restarts at 0 with each volley.
        /// </summary>
        private IEnumerator Phase2Fire()
        {
            shootNumber = 0;
            while (shootNumber < currPhase2BulletCount)
            {
                kingGooGunControl.LeftGun.Play(4*currPhase2BulletSpread, 500f, currPhase2BulletSpread);
                kingGooGunControl.RightGun.Play(4*currPhase2BulletSpread, 500f, currPhase2BulletSpread);

                shootNumber++;
                yield return new WaitForSeconds(currPhase2ShotFireInterval);
            }
        }

        public void P2TransitionP3Helper()
        {
            if (!isStart)
            {
                isStart = true;
				StartCoroutine (ExplosionEffect(2.5f));
                // Uses the same argument layout MoveToCenter passes: a move of 6 along y at speed
                // 2, in the up direction.
                enemyMoveBaseState.Play( 0,6, 0, 2f, Vector3.up);
            }


            // Runs once the rise ends; ResetCounters clears isStart before Phase3Helper needs it.
            if (enemyMoveBaseState.Finished)
            {
                ResetCounters();
                P2HeadAnimator.Stop();
                P2HeadAnimator.gameObject.SetActive(false);
                P1HeadAnimator.gameObject.SetActive(true);
                P1HeadAnimator.Play(P1HeadAnimator.GetClipById(GooP3AttackAnimationClip));
                BossSoundHelpers.LoopPlayBossSound(P3Loop);
                // Ends the ExplosionEffect started at entry if it is still running; this must come
                // before MoveToCenter, which sets up the next movement.
                StopAllCoroutines();
                MoveToCenter(KingGooStates.Phase3);
            }
        }

        public void Phase3Helper()
        {
            // A pass-through state that lasts one tick: it picks the first point, then hands
            // control to P3MoveShot with a fresh timer.
            if (!isStart)
            {
                isStart = true;
                P3FindPoint();
                ResetCounters();
                kingGooState = KingGooStates.Phase3Shoot;
            }
        }

        private void P3FindPoint()
        {

            // Example: RandomHorizontal 3 and RandomVertical 2 give a target within x in [-3,3]
            // and y in [-2,0] relative to the parent.
            Vector3 pos = transform.parent.position + new Vector3(UnityEngine.Random.Range(-RandomHorizontal,RandomHorizontal),
                UnityEngine.Random.Range( 0,-RandomVertical),0);
            // Turns the target into an offset from the current position; its absolute components
            // are the distances and its normalized form is the direction.
            pos -= transform.position;

            enemyMoveBaseState.Play(Math.Abs(pos.x), Math.Abs(pos.y),
                currPhase3Movementspeed, currPhase3Movementspeed, (pos).normalized);

        }

        private void P3MoveShot()
        {
            // Fires only after the boss reaches its point, and only once per cycle, because
            // isStart stays true until the timer clears it.
            if (!isStart && enemyMoveBaseState.Finished)
            {
                isStart = true;
                // The int overload excludes the maximum, so the shoot type is 0, 1 or 2.
                int shootType = UnityEngine.Random.Range(0, 3);
                switch (shootType)
                {
                    case 0:
                        kingGooGunControl.MiddleGunFire();
                        break;
                    case 1:
                        kingGooGunControl.MiddleRotationGun.Play(currPhase3BulletCount * currPhase2BulletSpread, Phase3GunRotationSpeed,
                            currPhase2BulletSpread);
                        break;
                    case 2:
                        kingGooGunControl.MiddleRotationGun.Play(currPhase3BulletCount * currPhase2BulletSpread, 3000,currPhase2BulletSpread);
                        break;
                }
            }
            // At the end of each cycle the guns stop and a new point is picked; TimerHelper has
            // cleared isStart, so a new shoot type is drawn on arrival.
            if (TimerHelper(Phase3BulletShotSpreadFireTime))
            {
                kingGooGunControl.MiddleGunStop();
                kingGooGunControl.MiddleRotationGun.Stop();
                P3FindPoint();
            }
        }

        /// <summary>
        /// Marks the boss inactive and asks its owner to dispose of it; nothing else is yielded.
        /// </summary>
        public override IEnumerator DoDeath()
        {
           
            EnemySetActive = false;
            Owner.Dispose(gameObject);
            yield break;
        }

        /// <summary>
        /// Like the bursts in LastBossDie but spread within 3 units, and it plays clip 0 on every
        /// burst for the given number of seconds.
        /// </summary>
        public IEnumerator ExplosionEffect(float time)
        {
            Vector3 pos = Vector3.zero;
            float startTime = Time.time;
            while (Time.time - startTime < time)
            {
                pos = UnityEngine.Random.insideUnitSphere*3;
                pos.z = -0.15f;
                GameObject go = Instantiate(ExplosionPrefab);
                go.transform.parent = gameObject.transform;
                go.transform.localPosition = pos + new Vector3(0,4,0);
                EnemySoundHelper.SecondaryExplosionAudioSource.clip = EnemySoundHelper.AudioClips[0];
                EnemySoundHelper.SecondaryExplosionAudioSource.Play();
                yield return new WaitForSeconds(0.15f);
            }
        }

        /// <summary>
        /// Full teardown, shared by TakeDamage and Return. It disables the collider so no more hits
        /// land, stops movement, guns, minion production and sounds, and hides every body part
        /// except the phase 1 head.
        /// </summary>
        public virtual void DeathHelper()
        {
            bossCollider2D.enabled = false;
            kingGooState = KingGooStates.Death;
            IsAlive = false;
            IsActive = false;
            EnemySetActive = false;
            StopAllCoroutines();
            enemyMoveBaseState.Stop();
            swingDicBaseState.Stop();
            kingGooGunControl.StopAllGun();
            kingGooProductionFactory.Stop();
            P1HeadAnimator.Stop();
            // The phase 1 head stays visible because LastBossDie plays the death clip and fade on
            // it.
            P1HeadAnimator.gameObject.SetActive(true);
            P1LeftHandAnimator.Stop();
            P1LeftHandAnimator.gameObject.SetActive(false);
            P1RightHandAnimator.Stop();
            P1RightHandAnimator.gameObject.SetActive(false);
            P2HeadAnimator.Stop();
            P2HeadAnimator.gameObject.SetActive(false);
            BossSoundHelpers.StopAllBossSound();

        }

        /// <summary>
        /// DeathHelper runs first, so guns, minions and coroutines are stopped before the base
        /// class returns the object.
        /// </summary>
        public override void Return()
        {
            DeathHelper();
            base.Return();
        }

        public void Awake()
        {
            base.Awake();
            // All four helpers must exist on child objects; later phases use them without null
            // checks.
            enemyMoveBaseState = GetComponentInChildren<EnemyMoveBaseState>();
            swingDicBaseState = GetComponentInChildren<SwingDicBaseState>();
            kingGooProductionFactory = GetComponentInChildren<KingGooProductionFactory>();
            kingGooGunControl = GetComponentInChildren<KingGooGunControl>();
        }

        public override void Initiate()
        {
            base.Initiate();
            // Example: Health 1000, cycle 2 and a DifficultyLevelHealthIncrease of 250 give a
            // starting health of 1500.
            CurrHealth = Health + GameManager.Instance.CurrentLevelCycle*DifficultyLevelHealthIncrease;
            CurrWorth = Worth + GameManager.Instance.CurrentLevelCycle*WorthValueIncrementor;
            // Decrementing values are floored at their minimum and incrementing ones capped at
            // their maximum. Example: frequency 5, decrementor 0.5, cycle 3 gives 3.5, which a
            // minimum of 4 raises to 4.
            currPhase1BeeSummonFrequency = Phase1SummonFrequency -
                                    GameManager.Instance.CurrentLevelCycle*Phase1SummonFrequencyDecrementor;
            currPhase1BeeSummonFrequency = currPhase1BeeSummonFrequency < Phase1SummonFrequencyMin
                ? Phase1SummonFrequencyMin
                : currPhase1BeeSummonFrequency;
            currPhase2HorizontalMovementspeed = Phase2HorizontalMovementspeed +
                                                GameManager.Instance.CurrentLevelCycle*
                                                Phase2HorizontalMovementSpeedIncrementor;
            currPhase2HorizontalMovementspeed = currPhase2HorizontalMovementspeed >
                                                Phase2HorizontalMovementSpeedMax
                ? Phase2HorizontalMovementSpeedMax
                : currPhase2HorizontalMovementspeed;
            currPhase2BigFireInterval = Phase2BigFireInterval -
                                        GameManager.Instance.CurrentLevelCycle*Phase2BigFireIntervalDecrementor;
            currPhase2BigFireInterval = currPhase2BigFireInterval <
                                        Phase2BigFireIntervalMin
                ? Phase2BigFireIntervalMin
                : currPhase2BigFireInterval;
            currPhase2ShotFireInterval = Phase2ShotFireInterval -
                                         GameManager.Instance.CurrentLevelCycle*Phase2ShotFireIntervalDecrementor;
            currPhase2ShotFireInterval = currPhase2ShotFireInterval < Phase2ShotFireIntervalMin
                ? Phase2ShotFireIntervalMin
                : currPhase2ShotFireInterval;
            currPhase2BulletCount = Phase2BulletCount +
                                    GameManager.Instance.CurrentLevelCycle*Phase2BulletCountIncrementor;
            currPhase2BulletCount = currPhase2BulletCount > Phase2BulletCountMax
                ? Phase2BulletCountMax
                : currPhase2BulletCount;
            currPhase2BulletSpread = Phase2BulletSpread +
                                     GameManager.Instance.CurrentLevelCycle*Phase2BulletSpreadIncrementor;
            currPhase2BulletSpread = currPhase2BulletSpread > Phase2BulletSpreadMax
                ? Phase2BulletSpreadMax
                : currPhase2BulletSpread;
            currPhase3Movementspeed = Phase3Movementspeed +
                                      GameManager.Instance.CurrentLevelCycle*Phase3MovementSpeedIncrementor;
            currPhase3Movementspeed = currPhase3Movementspeed > Phase3MovementSpeedMax
                ? Phase3MovementSpeedMax
                : currPhase3Movementspeed;
            currPhase3BulletCount = Phase3BulletCount + GameManager.Instance.CurrentLevelCycle*Phase3BulletCountIncrementor;
            currPhase3BulletCount = currPhase3BulletCount > Phase3BulletCountMax
                ? Phase3BulletCountMax
                : currPhase3BulletCount;
            // Must come after CurrHealth is set, because the phase thresholds are taken from it.
            InitializeNumerical();
        }

        protected virtual void InitializeNumerical()
        {
            IsAlive = true;
            EnemySetActive = true;
            bossCollider2D.enabled = true;
            kingGooState = KingGooStates.WaitingPlayer;
            ResetCounters();
            shootNumber = 0;
            bossCollider2D.enabled = true;
            // Lengthens the big-fire interval by the duration of one volley so volleys don't
            // overlap. Example: interval 2, count 5 and shot interval 0.3 give 3.5.
            currPhase2BigFireInterval = currPhase2BigFireInterval + currPhase2BulletCount*currPhase2ShotFireInterval;
            P1AnimatedHelper(true);
            // Example: Phase2HealthPercentage 0.6 with CurrHealth 1000 makes phase 2 begin at 600
            // health.
            p2Health = Phase2HealthPercentage*CurrHealth;
            p3Health = Phase3HealthPercentage*CurrHealth;
        }

        /// <summary>
        /// true shows the phase 1 head and hands with idle animation and loop sound; false hides
        /// them and shows the phase 2 head with its attack clip and loop sound.
        /// </summary>
        private void P1AnimatedHelper(bool open)
        {
            P1HeadAnimator.gameObject.SetActive(open);
            P1LeftHandAnimator.gameObject.SetActive(open);
            P1RightHandAnimator.gameObject.SetActive(open);
            P2HeadAnimator.gameObject.SetActive(!open);
            if (open)
            {
                P1HeadAnimator.Play(P1HeadAnimator.GetClipById(GooP1BodyIdleAnimationClip));
                P2HeadAnimator.Stop();
                BossSoundHelpers.LoopPlayBossSound(P1Loop);
            }
            else
            {
                BossSoundHelpers.Stop();
                P2HeadAnimator.Play(P2HeadAnimator.GetClipById(GooP2AttackAnimationClip));
                P1HeadAnimator.Stop();
                P1LeftHandAnimator.Stop();
                P1RightHandAnimator.Stop();
                BossSoundHelpers.LoopPlayBossSound(P2Loop);
            }
        }

        protected override void OnTriggerExit2D(Collider2D other)
        {
        }

        /// <summary>
        /// Adds one fixed step per call and returns true on the first call where the total has
        /// reached time, then resets it. Example: time 1 with fixedDeltaTime 0.02 returns true on
        /// about the 51st call.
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

        /// <summary>
        /// Clearing isStart means the current state's entry block runs again on the next tick.
        /// </summary>
        protected virtual void ResetCounters()
        {
            isStart = false;
            pastTime = 0;
        }
    }
}
