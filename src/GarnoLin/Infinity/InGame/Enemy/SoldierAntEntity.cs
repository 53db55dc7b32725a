/*
 * An ant enemy that marches and stops at intervals to fire a swinging barrage. Every currShotDelay
 * seconds, Update halts the ant, remembers its speed and clip, plays a left or right shooting clip
 * and starts SwingingTraverse. SwingingTraverse turns CircleCenter through BarrageRange degrees,
 * firing the weapon at fixed steps of turn, and then reverses the direction for the next barrage.
 * Once currShotMoveDelay has passed since the stop, speed and clip are restored and UpdatePosition
 * moves the ant again. Initiate derives all delays from the level cycle, and collisions redirect,
 * damage or kill the ant.
 */
using System.Collections;
using GarnoLin.Infinity.InGame;
using GarnoLin.Infinity.InGame.Player;
using GarnoLin.Infinity.InGame.Utilities;
using Assets.Utilities;
using Assets.Utilities.MessageBus;
using UnityEngine;


namespace GarnoLin.Infinity.InGame.Enemy
{
	public class SoldierAntEntity : AntEntity
	{

		public int ShootAnimationClip;
		public int LeftshootAnimationClip;
		public int RightshootAnimationClip;
		public bool PositiveDirection = true;
		
		private tk2dSpriteAnimationClip clipBeforeShot;
		private float rotationDirection = -1;
		private Vector3 rotationAxis = new Vector3(0,0,1);

		public float currShotDelay;
		public float ShotDelay;
		public float ShotDelayDecreaseInterval;
		public float ShotDelayDecreaseMax;

		public float currShotMoveDelay;
		public float ShotMoveDelay;
		public float ShotMoveDelayDecreaseInterval;
		public float ShotMoveDelayDecreaseMin;

		private WeaponSystem weapon;
		private float lastShotTime;
		private float prevMoveSpeed;
		private float moveStopTime;
		public float BarrageRange;
		public float currFireAngleInterval;
		public float FireAngleInterval;
		public float FireAngleDelayDecreaseInterval;
		public float FireAngleDelayDecreaseMax;
		public Transform CircleCenter;
		private float rotationspeed;

		public override void Start()
		{
			base.Start();
		}

		public void Update()
		{
			if (IsAlive == false)
			{
				return;
			}

			// For example, with currShotDelay 2 and currShotMoveDelay 1, the ant stops at 2 s,
			// resumes at 3 s, and fires its next barrage at 4 s.
			if (Time.time - lastShotTime > currShotDelay)
			{
				lastShotTime = Time.time;
				// A shot while the ant is already stopped keeps the speed, clip and stop time of the
				// shot that stopped it.
				if (currentMoveSpeed != 0)
				{
					prevMoveSpeed = currentMoveSpeed;
					currentMoveSpeed = 0;
					moveStopTime = Time.time;
					clipBeforeShot = animator.CurrentClip;
				}
				
				if (animator)
				{
					StartCoroutine(SwingingTraverse());
					// The shooting clip matches the side the coming sweep turns toward, which
					// SwingingTraverse flips after each full sweep.
					if(rotationDirection == 1)
					{
						animator.Play(AnimationLibrary.GetClipById(RightshootAnimationClip));
					}else{
						animator.Play(AnimationLibrary.GetClipById(LeftshootAnimationClip));
					}

				}
			}

			// Movement, including UpdatePosition here, only happens once the pause after the last
			// stop has run out.
			if (Time.time - moveStopTime > currShotMoveDelay)
			{
				if (currentMoveSpeed == 0)
				{
					currentMoveSpeed = prevMoveSpeed;
					
					if (animator)
					{
						animator.Play(clipBeforeShot);
					}
				}

				UpdatePosition();
			}
		}

		public override void UpdatePosition()
		{
			if (IsAlive == false)
			{
				return;
			}

			// The move is applied in local space, while arrival is tested in world space: within
			// 0.025 of targetPos, the target is cleared and the ant turns back down.
			transform.localPosition += moveDir * currentMoveSpeed * Time.deltaTime;
			if (targetPos != Vector3.zero)
			{
				if ((transform.position - targetPos).magnitude < 0.025f)
				{
					targetPos = Vector3.zero;
					moveDir = Vector3.down;
					
					animator.Play(AnimationLibrary.GetClipById(MoveDownClip));
				}
			}
		}

		protected override void OnCollisionEnter2D(Collision2D other)
		{
			if (IsAlive == false) 
			{
				return;
			}

			if (other.gameObject.layer == obstacleLayer)
			{
				// A zero targetPos means the ant is not already detouring, so a second obstacle
				// hit during a detour is ignored.
				if (targetPos == Vector3.zero)
				{
					NavigateAroundObstacle();
				}
				
				return;
			}
			else if (other.gameObject.layer == playerLayer)
			{
				TakeDamage(100);
				
				return;
			}
			else if (other.gameObject.layer == pitfallLayer &&
			         other.transform != transform.parent &&
			         !IsSpawning)
			{
				CauseOfDeath = NpcCauseOfDeath.Pitfall;
				Owner.EntityDeath(gameObject, false);

				return;
			}
		}

		public void Awake()
		{
			base.Awake();

			animator = GetComponentInChildren<tk2dSpriteAnimator>();
			weapon = GetComponentInChildren<WeaponSystem>();
		}

		public override void Initiate()
		{
			base.Initiate();

			animator.Play(AnimationLibrary.GetClipById(MoveDownClip));

			lastShotTime = Time.time;
			moveStopTime = Time.time;
			prevMoveSpeed = currentMoveSpeed;
			clipBeforeShot = animator.CurrentClip;

			// The shot delay reduction is capped; for example, with ShotDelay 3, a step of 0.5, a
			// cap of 1 and cycle 4, the delay is 3 - min(2, 1) = 2. The move delay has no cap but
			// falls back to 1 at zero or below, so 1.5 - 3 × 0.5 = 0 becomes 1.
			currShotDelay = ShotDelay - Mathf.Min(GameManager.Instance.CurrentLevelCycle * ShotDelayDecreaseInterval, ShotDelayDecreaseMax);
			currShotMoveDelay = ShotMoveDelay - GameManager.Instance.CurrentLevelCycle * ShotMoveDelayDecreaseInterval;
			if(currShotMoveDelay <= 0)
			{
				currShotMoveDelay = 1;
			}
			currFireAngleInterval = FireAngleInterval - Mathf.Min(GameManager.Instance.CurrentLevelCycle * FireAngleDelayDecreaseInterval, FireAngleDelayDecreaseMax);

			// This flips whatever sign the field currently holds, so the starting side depends on
			// the earlier Initiate calls and sweeps as well.
			if(PositiveDirection == false)
			{
				rotationDirection = -rotationDirection;
			}

			// The rotation speed makes one sweep across BarrageRange last as long as the ant
			// stands still; for example, 60 degrees over 1.5 s gives 40 degrees per second.
			rotationspeed = BarrageRange / currShotMoveDelay;
		}

		public IEnumerator SwingingTraverse()
		{
			float rotationedAngle = 0;
			float countingInterval = 0;
			while(rotationedAngle < BarrageRange)
			{
				// A shot fires on the very first step and then whenever the accumulated turn
				// reaches currFireAngleInterval; with a 60-degree range and a 15-degree interval,
				// shots fall near 0, 15, 30 and 45 degrees.
				if(countingInterval >= currFireAngleInterval || countingInterval == 0)
				{
					countingInterval = 0;
					weapon.ShootWithCoolDown();
				}
				// Steps use fixedDeltaTime and wait for FixedUpdate, so the sweep advances once
				// per physics step.
				rotationedAngle += rotationspeed * Time.fixedDeltaTime;
				countingInterval += rotationspeed * Time.fixedDeltaTime;
				CircleCenter.Rotate(rotationAxis * rotationspeed * Time.fixedDeltaTime * rotationDirection);
				if (rotationedAngle >= BarrageRange) 
				{
					rotationDirection = -rotationDirection;
				}
				yield return new WaitForFixedUpdate();
			}
			yield return null;
		}

		public override IEnumerator DoDeath()
		{
			if (IsAlive)
			{
				// Stopping coroutines here ends a barrage that is still running before the base
				// death sequence starts.
				StopAllCoroutines();
				return base.DoDeath();
			}

			return base.DoDeath();
		}

		public override void Return()
		{
			base.Return();
		}
	}
}
