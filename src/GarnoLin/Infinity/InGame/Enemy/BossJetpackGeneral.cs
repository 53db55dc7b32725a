/*
 * Runs the jetpack boss's attack cycle as a state machine stepped in Update: idle, strafe firing
 * bursts, charge up, spin firing both guns, recharge, then back to strafing. Initiate must run
 * first. It scales speeds, intervals and counts by GameManager's CurrentLevelCycle, clamps each to
 * a limit, finds the animator, and records the gun offset used when the weapons swing round for
 * the spin. ShotBurst and BossSpin advance the state themselves when they end, so Update mostly
 * starts them and waits. DoDeath stops everything, spawns explosions for 2.5 seconds, then hands
 * the object to its owner.
 */
using System;
using System.Collections;
using UnityEngine;
using GarnoLin.Infinity.InGame.Utilities;
using System.Collections.Generic;
using Assets.Scripts.Game;
using Assets.InGame.Enemies;
using Assets.Utilities.MessageBus;

namespace GarnoLin.Infinity.InGame.Enemy
{
	public class BossJetpackGeneral : SoldierAntBossEntity
	{
		/// <summary>
		/// States advance with jetpackState + 1, so their numeric order is the cycle order.
		/// </summary>
		protected enum BossState  
		{
			DefaultState = 0,
			MovingState = 1,
			ChargeUpState = 2,
			SpinState = 3,
			RechargeState = 4,
			BossDeath = 5
		}
		
		/// <summary>
		/// Indexes into the sound helper's AudioClips, passed to LoopPlayBossSound.
		/// </summary>
		private const int ChargeUpSound = 0;
		private const int EmptySound = 1;
		private const int SpinSound = 2;
		public int LeftShootAnimationClip;
		public int RightShootAnimationClip;
		public int ChargeUpAnimationClip;
		public int BossRotateAnimationClip;
		public int RechargeAnimationClip;
		public int BossDeathAnimation;

		public float HorizontalMovementSpeed;
		public float HorizontalMovementDistance;
		public float HorizontalMovementSpeedIncrementor;
		public float HorizontalMovementMaxSpeed;

		public float IdleTime;

		private float currShotBurstInterval;
		public float ShotBurstInterval;
		public float ShotBurstIntervalDecrementor;
		public float ShotBurstIntervalMin;

		public float currBulletsPerShotBurst;
		public float BulletsPerShotBurst;
		public float BulletsPerShotBurstIncrementor;
		public float BulletsPerShotBurstMax;

		public float currBulletInterval;
		public float BulletInterval;
		public float BulletIntervalDecrementor;
		public float BulletIntervalMin;


		/// <summary>
		/// Compared for equality with the integer burst counter in ShotBurst, so only a whole
		/// number ends the strafing phase.
		/// </summary>
		public float NumberofShotBurstsTilSpin;

		public float currChargeUpTime;
		public float ChargeUpTime;
		public float ChargeUpTimeDecrementor;
		public float ChargeUpTimeMin;

		public float currSpinAmount;
		public float SpinAmount;
		public float SpinAmountIncrementor;
		public float SpinAmountMax;
				
		public float currSpinShotAngle;
		public float SpinShotAngle;
		public float SpinShotAngleDecrementor;
		public float SpinShotAngleMin;

		public float currRechargeTime;
		public float RechargeTime;
		public float RechargeTimeDecrementor;
		public float RechargeTimeMin;

		public WeaponSystem WeaponLeft;
		public WeaponSystem WeaponRight;

		public float RotationSpeed;
		
		protected tk2dSpriteAnimator animator;

		private float bossInitialSpeed;

		private float bossActiveTime;
		/// <summary>
		/// Start time of the current phase; each timed state compares Time.time minus this against
		/// its duration.
		/// </summary>
		private float periodTime;

		/// <summary>
		/// Horizontal sign, +1 or -1, flipped at the edge of the strafe range or on hitting an
		/// obstacle.
		/// </summary>
		private int direction = 1;
		
		private BossState jetpackState;
		private int shotBurstNum = 0;
		private Vector3 bossLastPosition;
		private Vector3 startPosition;
		private float lastTimeShooting;
		/// <summary>
		/// True means the right gun fires next; it toggles after every shot.
		/// </summary>
		private bool firingOrder = true;
		private bool spining = false;
		/// <summary>
		/// Vertical offset of the right gun above the boss, measured in Initiate, used to move both
		/// guns for the spin and back.
		/// </summary>
		private float gunLastPosition;

		public BossSoundHelper BossSoundHelpers;
		public Transform GunTargetform;

		public void Update()
		{
			if (IsAlive)
			{
				switch (jetpackState)
				{
					// Idles for IdleTime seconds after the last phase start, then moves on to
					// MovingState.
					case BossState.DefaultState:
						if (Time.time - periodTime < IdleTime)
						{
							animator.Play(AnimationLibrary.GetClipById(MoveAnimationClip));
						}
						else
						{
							periodTime = Time.time;
							jetpackState = jetpackState + 1;
						}
						break;
					case BossState.MovingState:
						if (shotBurstNum <= NumberofShotBurstsTilSpin)
						{
							BossMove();
							// A counter of 0 fires a burst at once. The interval built in Initiate
							// covers one burst's bullets plus a margin, so a burst normally ends
							// before the next starts.
							if ((Time.time - periodTime) > currShotBurstInterval || shotBurstNum == 0)
							{
								shotBurstNum++;
								StartCoroutine(ShotBurst());
								periodTime = Time.time;
							}
						}
						break;
					case BossState.ChargeUpState:
						// Starting the looping charge sound also stops all coroutines, ending any
						// burst still running. Because the clip loops, this happens once per
						// charge.
						if (!BossSoundHelpers.NPCAudioSource.isPlaying)
						{
							StopAllCoroutines();
							BossSoundHelpers.LoopPlayBossSound(ChargeUpSound);
						}
						if (Time.time - periodTime < currChargeUpTime)
						{
							animator.Play(AnimationLibrary.GetClipById(ChargeUpAnimationClip));
						}
						else
						{
							BossSoundHelpers.Stop();
							jetpackState = jetpackState + 1;
							periodTime = Time.time;
						}
						break;
					case BossState.SpinState:
						// The spining flag makes the spin set-up run once; BossSpin clears it when
						// the spin completes.
						if (!spining)
						{
							spining = true;
							animator.Play(AnimationLibrary.GetClipById(BossRotateAnimationClip));
							BossSoundHelpers.LoopPlayBossSound(SpinSound);
							BossDeformation();
							StartCoroutine(BossSpin());
						}					
						break;
					case BossState.RechargeState:
						// On timeout this goes straight back to MovingState, not DefaultState.
						// ShotBurst has reset the counter to 0, so the next strafe fires its first
						// burst at once.
						BossSoundHelpers.StopBossBackGroundSound();
						if (!BossSoundHelpers.NPCAudioSource.isPlaying)
						{
							BossSoundHelpers.LoopPlayBossSound(EmptySound);
						}
						if (Time.time - periodTime < currRechargeTime)
						{
							animator.Play(AnimationLibrary.GetClipById(RechargeAnimationClip));		
						}
						else
						{
							jetpackState = BossState.MovingState;
							BossSoundHelpers.Stop();
							BossSoundHelpers.PlayBossBackGroundSound();
							periodTime = Time.time;
							animator.Play(AnimationLibrary.GetClipById(MoveAnimationClip));		
						}
						break;

					case BossState.BossDeath:
						break;
				}
			}
		}

		/// <summary>
		/// Rotation is measured in degrees. Example: currSpinAmount 2 and currSpinShotAngle 30 give
		/// 720 degrees, with a two-gun volley about every 30 degrees, about 24 volleys. The first
		/// volley comes only after the first 30 degrees.
		/// </summary>
		public virtual IEnumerator BossSpin()
		{
			var allAngle = 360 * currSpinAmount;
			var rotationedAngle = 0.0f;
			var countingInterval = 0.0f;
			while (rotationedAngle < allAngle && IsAlive)
			{
				if (countingInterval >= currSpinShotAngle)
				{
					countingInterval = 0;
					WeaponLeft.ShootWithCoolDown();
					WeaponRight.ShootWithCoolDown();
				}
				rotationedAngle = rotationedAngle + RotationSpeed * Time.deltaTime;

				countingInterval = countingInterval + RotationSpeed * Time.deltaTime;
				GunTargetform.Rotate(new Vector3(0.0f, 0.0f, RotationSpeed * Time.deltaTime));
				yield return null;
			}
			// Only a completed spin advances to RechargeState; if the boss dies mid-spin, DoDeath
			// owns the state.
			if (rotationedAngle >= allAngle && IsAlive)
			{
				periodTime = Time.time;
				spining = false;
				BossBackDeformation();
				BossSoundHelpers.Stop();
				jetpackState = jetpackState + 1;
			}
			yield return null;
		}

		/// <summary>
		/// Alternates guns, with the first shot at once and each later one after
		/// currBulletInterval. The shot count is a float compared with &lt;, so 2.5 bullets per
		/// burst gives 3 shots.
		/// </summary>
		public virtual IEnumerator ShotBurst()
		{
			var lastShotTime = Time.time;
			float shotNum = 0;
			while (shotNum < currBulletsPerShotBurst && IsAlive)
			{
				if ((Time.time - lastShotTime) > currBulletInterval || shotNum == 0)
				{
					if (firingOrder)
					{
						WeaponRight.ShootWithCoolDown();
						animator.Play(AnimationLibrary.GetClipById(RightShootAnimationClip));
					}
					else
					{
						WeaponLeft.ShootWithCoolDown();
						animator.Play(AnimationLibrary.GetClipById(LeftShootAnimationClip));
					}
					
					
					lastShotTime = Time.time;
					firingOrder = !firingOrder;
					shotNum++;
				}
				yield return null;
			}
			// Every burst checks the shared counter. Only the burst that ends when the counter
			// equals the limit resets it and moves to ChargeUpState.
			if (shotBurstNum == NumberofShotBurstsTilSpin && IsAlive)
			{
				shotBurstNum = 0;
				jetpackState = jetpackState + 1;
				periodTime = Time.time;
			}
			yield return null; 
		}

		public virtual void BossMove()
		{
			// Once the boss is farther than HorizontalMovementDistance from the parent's x,
			// direction flips and that step moves at 1.5 times speed back toward the range.
			if (Math.Abs(this.transform.position.x - this.transform.parent.position.x) > HorizontalMovementDistance)
			{
				direction = -direction;
				this.transform.position += new Vector3(bossInitialSpeed * 1.5f * direction * Time.deltaTime, 0f, 0f);
			}
			else
			{
				this.transform.position += new Vector3(bossInitialSpeed * direction * Time.deltaTime, 0f, 0f);
			}
		}

		/// <summary>
		/// Turns the guns 90 degrees in opposite directions and places both at gunLastPosition
		/// below the boss centre. BossBackDeformation reverses both steps, so the two must stay
		/// paired, once per spin.
		/// </summary>
		public virtual void BossDeformation()
		{
			WeaponLeft.transform.Rotate(new Vector3(0.0f, 0.0f, -90.0f));
			WeaponRight.transform.Rotate(new Vector3(0.0f, 0.0f,  90.0f));

			WeaponLeft.transform.position = new Vector3(WeaponLeft.transform.position.x, this.transform.position.y - gunLastPosition, WeaponLeft.transform.position.z);
			WeaponRight.transform.position = new Vector3(WeaponRight.transform.position.x, this.transform.position.y - gunLastPosition, WeaponRight.transform.position.z);
		}

		public virtual void BossBackDeformation()
		{
			WeaponLeft.transform.Rotate(new Vector3(0.0f, 0.0f, 90.0f));
			WeaponRight.transform.Rotate(new Vector3(0.0f, 0.0f, -90.0f));

			WeaponLeft.transform.position = new Vector3(WeaponLeft.transform.position.x, this.transform.position.y + gunLastPosition, WeaponLeft.transform.position.z);
			WeaponRight.transform.position = new Vector3(WeaponRight.transform.position.x, this.transform.position.y + gunLastPosition, WeaponRight.transform.position.z);
			
		}
		
		/// <summary>
		/// Each tuned value is its base plus or minus CurrentLevelCycle times its step, clamped to
		/// its limit. Example: BulletInterval 0.5, decrement 0.05, cycle 4 and minimum 0.3 give
		/// 0.3. The burst interval is bullet interval times bullets plus ShotBurstIntervalMin, e.g.
		/// 0.3 × 5 + 1 = 2.5 seconds.
		/// </summary>
		public override void Initiate()
		{
			base.Initiate();
			bossInitialSpeed = HorizontalMovementSpeed + GameManager.Instance.CurrentLevelCycle * HorizontalMovementSpeedIncrementor;
			bossInitialSpeed = (bossInitialSpeed > HorizontalMovementMaxSpeed) ? HorizontalMovementMaxSpeed : bossInitialSpeed;
			
			currBulletInterval = BulletInterval - GameManager.Instance.CurrentLevelCycle * BulletIntervalDecrementor;
			currBulletInterval = (currBulletInterval < BulletIntervalMin) ? BulletIntervalMin : currBulletInterval; 
			
			currBulletsPerShotBurst = BulletsPerShotBurst + GameManager.Instance.CurrentLevelCycle * BulletsPerShotBurstIncrementor;
			currBulletsPerShotBurst = (currBulletsPerShotBurst > BulletsPerShotBurstMax) ? BulletsPerShotBurstMax : currBulletsPerShotBurst;
			
			// Read here, while the guns are still in their rest pose, before any spin moves them.
			gunLastPosition = WeaponRight.transform.position.y - this.transform.position.y;
			bossActiveTime = Time.time;
			periodTime = Time.time;
			currShotBurstInterval = currBulletInterval * currBulletsPerShotBurst;
			startPosition = this.transform.position;
			animator = GetComponentInChildren<tk2dSpriteAnimator>();
			currShotBurstInterval = currShotBurstInterval + ShotBurstIntervalMin;

			currChargeUpTime = ChargeUpTime - GameManager.Instance.CurrentLevelCycle * ChargeUpTimeDecrementor;
			currChargeUpTime = (currChargeUpTime < ChargeUpTimeMin) ? ChargeUpTimeMin : currChargeUpTime;

			currSpinAmount = SpinAmount + GameManager.Instance.CurrentLevelCycle * SpinAmountIncrementor;
			currSpinAmount = (currSpinAmount > SpinAmountMax) ? SpinAmountMax : currSpinAmount;
				
			currSpinShotAngle = SpinShotAngle - GameManager.Instance.CurrentLevelCycle * SpinShotAngleDecrementor;
			currSpinShotAngle = (currSpinShotAngle < SpinShotAngleMin) ? SpinShotAngleMin : currSpinShotAngle;

			currRechargeTime = RechargeTime - GameManager.Instance.CurrentLevelCycle * RechargeTimeDecrementor;
			currRechargeTime = (currRechargeTime < RechargeTimeMin) ? RechargeTimeMin : currRechargeTime;
			
			BossSoundHelpers.PlayBossBackGroundSound();
		}

		/// <summary>
		/// Setting IsAlive false ends the loops in Update, ShotBurst and BossSpin. An explosion is
		/// spawned every 0.15 s for 2.5 s, about 17 in all. The first clip replays during the first
		/// 1.2 s and the second clip plays once after that. Then the owner disposes this object.
		/// </summary>
		public override IEnumerator DoDeath()
		{
			BossSoundHelpers.StopAllBossSound();
			IsAlive = false;
			StopAllCoroutines();
			
			jetpackState = BossState.BossDeath;
			StartCoroutine(PlayDeathAnimation());
			this.bossCollider2D.enabled = false;
			StartCoroutine(Utilities.Helpers.Fade(animator.Sprite, 1.0f, 0.0f, 2.0f));
			Vector3  pos = Vector3.zero;
			float startTime = Time.time;
			bool isEndExpPlaying = false;
			while (Time.time - startTime < 2.5f)
			{
				pos = UnityEngine.Random.insideUnitSphere;
				pos.z = -0.15f;

				// Each explosion is parented to the boss at a random offset inside the unit
				// sphere, with z fixed at -0.15.
				var go = UnityEngine.Object.Instantiate(ExplosionPrefab);
				go.transform.parent = this.gameObject.transform;
				go.transform.localPosition = pos;
				
				if (Time.time - startTime < 1.2)
				{
					EnemySoundHelper.SecondaryExplosionAudioSource.clip = EnemySoundHelper.AudioClips[0];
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
			Owner.Dispose(gameObject);
		}

		private IEnumerator PlayDeathAnimation()
		{
			// Waits 0.1 s so the death clip starts after the state switch and explosions begin.
			yield return new WaitForSeconds(0.1f);
			animator.Play(AnimationLibrary.GetClipById(BossDeathAnimation));
		}
		
		protected override void OnTriggerEnter2D(Collider2D other)
		{
			base.OnTriggerEnter2D(other);
			// Touching the Obstacle layer reverses the strafe direction.
			if (other.gameObject.layer == LayerMask.NameToLayer("Obstacle"))
			{
				direction = -direction;				
			}
						
		}
		
		protected override void OnTriggerExit2D(Collider2D other)
		{
		}
	}
}
