/*
 * Runs a silverfish boss as a state machine stepped in FixedUpdate. After a timed wait it swims
 * down and partly back up, then surfaces. It then loops through shooting at the player, diving,
 * spawning tentacles and resurfacing. Each state helper does its entry work once while isStart is
 * false, and each transition calls ResetCounters so the next state's entry runs on its next step.
 * Initiate scales phase lengths, intervals and bullet counts by the level cycle before Initialize
 * resets the machine and pre-builds bullets and tentacles.
 */
using UnityEngine;
using System;
using System.Collections;
using GarnoLin.Infinity.InGame.Utilities;
using GarnoLin.Infinity.InGame.Player;

namespace GarnoLin.Infinity.InGame.Enemy
{
	public class BossSilverfishAi : SoldierAntBossEntity {

		/// <summary>
		/// Indexes passed to BossSoundHelpers; bigShotMin and bigShotMax are the range given to
		/// EnemySoundHelper.RandomPlayEffects for each shot.
		/// </summary>
		private const int FirstAppearanceWaterIdleSound = 0;
		private const int IntoWater = 1;
		private const int OutOfWater = 2;
		private const int SurFsUp = 3;
		private const int bigShotMin = 0;
		private const int bigShotMax = 3;

		public int InWaterAnimationClip;
		public int OutWaterAnimationClip;
		public int BossUnderWaterAnimationClip;
		public int BossOutWaterAnimationClip;
		public int TentacleShadowAnimationClip;
		public int TentacleIdleAnimationClip;
		public int TentacleOutAnimationClip;
		public float WaitPlayerTime;
		
		//first
		public float SwimmingDistance;
		public float Phase1Time;
		/// <summary>
		/// The curr values are computed from the public settings in Initiate, and they are what the
		/// phases actually use.
		/// </summary>
		protected float currPhase1Time;
		public float Phase1TimeDecrementor;
		public float Phase1TimeMin;
		public float Phase1ShotInterval;
		protected float currPhase1ShotInterval;
		public float Phase1ShotIntervalDecrementor;
		public float Phase1ShotIntervalMin;
        public float Phase1BulletSplitAmount;
        protected float currPhase1BulletSplitAmount;
        public float Phase1BulletSplitAmountIncrementor;
        public float Phase1BulletSplitAmountMax;      

		//second
		public float Phase2Time;
		protected float currPhase2Time;
		public float Phase2TimeIncrementor;
		public float Phase2TimeMax;
		public float TentacleSpawnInterval;
		protected float currTentacleSpawnInterval;
		public float TentacleSpawnIntervalDecrementor;
		public float TentacleSpawnIntervalMin;
		public float TentaclesOurWaterTime;
		public float TentacleBulletFireAmount;
        protected float currTentacleBulletFireAmount;
        public float TentacleBulletAmountIncrementor;
        public float TentacleBulletAmountMax;
        public float TentacleBulletFireTime;

		public tk2dSpriteAnimator Animator;
		public BossSoundHelper BossSoundHelpers;

		private enum SilverfishStates {
			WaitingPlayer,
			ForwardSwimming,
			BackSwimming,
			ReadyFight,
			Phase1,
			DivingState,
			Phase2,
			Death
		}
		private SilverfishStates silverfishStates;

		private EnemyMoveBaseState moveBaseState;
		private  PlayerController player;
		private PhaseTimeBaseHelper phaseTimeHelper;
		private SilverfishBigBulletControl silverfishBigBulletControl;
		private BossSilverfishTentacleControl bossSilverfishTentacleControl;

		private bool enemyActive = false;

		private bool animationFinish;

		/// <summary>
		/// Shared by every state: pastTime counts fixed steps for TimerHelper, and isStart records
		/// that the current state's entry step has run.
		/// </summary>
		protected float pastTime;
		protected bool isStart = false;

		public bool EnemySetActive {
			get { return enemyActive; }
			set { enemyActive = value; }
		}

		protected virtual void FixedUpdate() {
			// No state runs until Initialize has set both flags; the Death case does nothing.
			if (IsAlive && EnemySetActive) {
				switch (silverfishStates) {
					case SilverfishStates.WaitingPlayer:
						if (TimerHelper(WaitPlayerTime)) {
							// The collider stays off through both swims and is turned back on only
							// at the end of ReadyFight.
							bossCollider2D.enabled = false;
							silverfishStates = SilverfishStates.ForwardSwimming;
						}
						break;

					case SilverfishStates.ForwardSwimming:
						ForwardSwimmingHelper();
						break;

					case SilverfishStates.BackSwimming:
						BackSwimmingHelper();
						break;

					case SilverfishStates.ReadyFight:
						ReadyFightHelper();
						break;

					case SilverfishStates.Phase1:
						Phase1Helper();
						break;

					case SilverfishStates.DivingState:
						DivingStateHelper();
						break;

					case SilverfishStates.Phase2:
						Phase2Helper();
						break;
					case SilverfishStates.Death:
						break;
				}
			}
		}

		private void DivingStateHelper() {
			if (!isStart) {
				isStart = true;
				// The first step starts the dive clip and sound; later steps wait for the clip to
				// end.
				Animator.Play(Animator.GetClipById(InWaterAnimationClip));
				BossSoundHelpers.Play(IntoWater);
			}
			else if (!Animator.IsPlaying(Animator.GetClipById(InWaterAnimationClip))) {
				Animator.Play(Animator.GetClipById(BossUnderWaterAnimationClip));
				ResetCounters();
				// The boss cannot be hit while underwater in Phase2; ReadyFight turns the collider
				// back on.
				bossCollider2D.enabled = false;
				silverfishStates = SilverfishStates.Phase2;
			}
		}

		private void ForwardSwimmingHelper() {
			if (!isStart) {
				isStart = true;
				// Starts one downward move using SwimmingDistance; the state changes once the move
				// state reports Finished.
				moveBaseState.Play(0, SwimmingDistance, 0, 3, Vector3.down);
			}

			if (moveBaseState.Finished) {
				ResetCounters();
				silverfishStates = SilverfishStates.BackSwimming;
			}
		}

		private void BackSwimmingHelper() {
			if (!isStart) {
				isStart = true;
				// Swims back up 70% of SwimmingDistance, e.g. 10 gives 10 - 3 = 7.
				moveBaseState.Play(0, SwimmingDistance - (SwimmingDistance * 0.3f), 0, 3.5f, Vector3.up);
			}

			if (moveBaseState.Finished) {
				ResetCounters();
				silverfishStates = SilverfishStates.ReadyFight;
			}
		}

		private void ReadyFightHelper() {
			if (!isStart) {
				isStart = true;
				Animator.Play(Animator.GetClipById(OutWaterAnimationClip));
				BossSoundHelpers.Play(OutOfWater);
			}
			else if (!Animator.IsPlaying(Animator.GetClipById(OutWaterAnimationClip))) {
				// The collider and the looping fight sound start only after the surfacing clip has
				// finished.
				bossCollider2D.enabled = true;
				Animator.Play(Animator.GetClipById(BossOutWaterAnimationClip));
				ResetCounters();
				silverfishStates = SilverfishStates.Phase1;
				BossSoundHelpers.LoopPlayBossSound(SurFsUp);
			}
		}

		private void Phase1Helper() {
			if (!isStart) {
				isStart = true;
				// The phase lasts currPhase1Time and raises Alarm every currPhase1ShotInterval;
				// Alarm is cleared after each shot, so each alarm fires one shot, aimed along the
				// unit vector from boss to player.
				phaseTimeHelper.Play(currPhase1Time, currPhase1ShotInterval);
			}
			else if (phaseTimeHelper.Alarm) {
				Vector3 dir = player.transform.position - transform.position;
				EnemySoundHelper.RandomPlayEffects(bigShotMin, bigShotMax);
				silverfishBigBulletControl.ShotBigbullet(dir.normalized);
				phaseTimeHelper.Alarm = false;
			}

			// Stopping the sound here ends the loop started at the end of ReadyFight.
			if (phaseTimeHelper.Finished) {
				ResetCounters();
				silverfishStates = SilverfishStates.DivingState;
				BossSoundHelpers.Stop();
			}
		}

		private void Phase2Helper() {
			if (!isStart) {
				isStart = true;
				phaseTimeHelper.Play(currPhase2Time, currTentacleSpawnInterval);
			}
			else if (phaseTimeHelper.Alarm) {
				// Tentacles spawn at the boss position; when the phase ends the machine returns to
				// ReadyFight, so Phase1, DivingState and Phase2 repeat until death.
				bossSilverfishTentacleControl.GenerateTentacle(transform.position);
				phaseTimeHelper.Alarm = false;
			}

			if (phaseTimeHelper.Finished) {
				ResetCounters();
				silverfishStates = SilverfishStates.ReadyFight;
			}
		}

		/// <summary>
		/// Adds fixedDeltaTime per call and returns true, resetting the counters, on the first call
		/// after pastTime has reached time; e.g. time 0.1 with a 0.02 step takes about five
		/// counting calls plus one.
		/// </summary>
		protected virtual bool TimerHelper(float time) {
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

		public void Awake(){
			base.Awake();
			moveBaseState = GetComponentInChildren<EnemyMoveBaseState>();
			silverfishBigBulletControl = GetComponentInChildren<SilverfishBigBulletControl>();
			// The player is cached once here, so PlayerController.Instance must already exist when
			// this Awake runs.
			player = PlayerController.Instance;
			phaseTimeHelper = GetComponentInChildren<PhaseTimeBaseHelper>();
			bossSilverfishTentacleControl = GetComponentInChildren<BossSilverfishTentacleControl>();
		}

		public override void Initiate() {
			base.Initiate();
			Animator.Play(Animator.GetClipById(BossUnderWaterAnimationClip));

			// Times and intervals shrink with the cycle but not below their minimum, e.g.
			// Phase1Time 20, decrementor 2 and cycle 3 give 14; counts and Phase2Time grow but not
			// past their maximum.
			currPhase1Time = Phase1Time - (GameManager.Instance.CurrentLevelCycle) * Phase1TimeDecrementor;
			currPhase1Time = currPhase1Time < Phase1TimeMin ? Phase1TimeMin : currPhase1Time;
			currPhase1ShotInterval = Phase1ShotInterval - (GameManager.Instance.CurrentLevelCycle) * Phase1ShotIntervalDecrementor;
			currPhase1ShotInterval = currPhase1ShotInterval < Phase1ShotIntervalMin ? Phase1ShotIntervalMin : currPhase1ShotInterval;
			currPhase1BulletSplitAmount = Phase1BulletSplitAmount + (GameManager.Instance.CurrentLevelCycle) * Phase1BulletSplitAmountIncrementor;
			currPhase1BulletSplitAmount = currPhase1BulletSplitAmount > Phase1BulletSplitAmountMax ? Phase1BulletSplitAmountMax : currPhase1BulletSplitAmount;

			currPhase2Time = Phase2Time + (GameManager.Instance.CurrentLevelCycle) * Phase2TimeIncrementor;
			currPhase2Time = currPhase2Time > Phase2TimeMax ? Phase2TimeMax : currPhase2Time;
			currTentacleSpawnInterval = TentacleSpawnInterval - (GameManager.Instance.CurrentLevelCycle) * TentacleSpawnIntervalDecrementor;
			currTentacleSpawnInterval = currTentacleSpawnInterval < TentacleSpawnIntervalMin ? TentacleSpawnIntervalMin : currTentacleSpawnInterval;
			currTentacleBulletFireAmount = TentacleBulletFireAmount + (GameManager.Instance.CurrentLevelCycle) * TentacleBulletAmountIncrementor;
			currTentacleBulletFireAmount = currTentacleBulletFireAmount > TentacleBulletAmountMax ? TentacleBulletAmountMax : currTentacleBulletFireAmount;

			// Must run after the curr values above, because Initialize passes the split and
			// tentacle bullet amounts to Production.
			Initialize();				
		}

		protected void Initialize() {
			Type = NpcType.BossSilverfish;
			silverfishStates = SilverfishStates.WaitingPlayer;
			IsAlive = true;
			EnemySetActive = true;
			animationFinish = false;
			bossCollider2D.enabled = false;
			ResetCounters();
			silverfishBigBulletControl.Production(currPhase1BulletSplitAmount);
			bossSilverfishTentacleControl.Production(TentaclesOurWaterTime, TentacleBulletFireTime, currTentacleBulletFireAmount);
			BossSoundHelpers.Play(FirstAppearanceWaterIdleSound);
		}

		public override IEnumerator DoDeath() {
			// DeathHelper runs before the fade coroutine is started, so its StopAllCoroutines does
			// not cancel the fade.
			DeathHelper();
			GetComponent<Collider2D>().enabled = false;
			Animator.Play(Animator.GetClipById(InWaterAnimationClip));
			StartCoroutine(Helpers.Fade(Animator.Sprite, 1f, 0f, 2f));

			Vector3 pos = Vector3.zero;
			var startTime = Time.time;
			bool isEndExpPlaying = false;
			// Spawns an explosion at a random point inside a unit sphere every 0.15 s for 2.5 s,
			// about 17 in all.
			while (Time.time - startTime < 2.5f) {
					pos = UnityEngine.Random.insideUnitSphere;
					pos.z = -0.15f;
					var go = Instantiate(ExplosionPrefab);
					go.transform.parent = gameObject.transform;
					go.transform.localPosition = pos;
					// During the first 1.2 s clip 0 restarts with every explosion; after that,
					// clip 1 plays just once.
					if (Time.time - startTime < 1.2) {
						EnemySoundHelper.SecondaryExplosionAudioSource.clip = EnemySoundHelper.AudioClips[0];
						EnemySoundHelper.SecondaryExplosionAudioSource.Play();
					}
					else if (!isEndExpPlaying) {
						isEndExpPlaying = true;
						EnemySoundHelper.SecondaryExplosionAudioSource.clip = EnemySoundHelper.AudioClips[1];
						EnemySoundHelper.SecondaryExplosionAudioSource.Play();
					}	
					yield return new WaitForSeconds(0.15f);
				}
			 
			Owner.Dispose(gameObject);
			IsActive = false;
			enemyActive = false;
		}

		/// <summary>
		/// Clears IsAlive so FixedUpdate stops stepping states, then stops the animation, movement,
		/// phase timer, bullets, tentacles and boss sounds.
		/// </summary>
		public virtual void DeathHelper() {
			IsAlive = false;
			IsActive = false;
			StopAllCoroutines();
			Animator.Stop();
			moveBaseState.Stop();
			phaseTimeHelper.Stop();
			silverfishBigBulletControl.DestoryAll();
			bossSilverfishTentacleControl.DestoryAll();
			BossSoundHelpers.StopAllBossSound();
		}

		/// <summary>
		/// Empty override, so leaving a trigger has no effect on this boss.
		/// </summary>
		protected override void OnTriggerExit2D(Collider2D other) {

		}
	}
}
