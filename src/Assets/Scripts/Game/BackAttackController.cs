/*
 * Launches enemy back attacks from the left or right, paced by how far the player has travelled.
 * Once ZonesPastCount reaches introductionZone and tracking is on, Update adds each frame's
 * travelled distance to an accumulator. When the accumulator passes a randomised threshold, the
 * controller publishes a starting BackAttackWarningMessage for a random side. When a warning with
 * IsStarting false comes back over the message bus, that side's attackers are told to Attack.
 * Reset and portal messages restart or pause the distance tracking, and difficulty events move the
 * two attacker groups closer or further apart.
 */
using UnityEngine;
using System;
using Assets.Utilities.MessageBus;

using GarnoLin.Infinity.InGame;

namespace Assets.Scripts.Game
{
	public partial class BackAttackController : MonoBehaviour
	{
		[SerializeField] private BackEnemyController leftAttackers;
		[SerializeField] private BackEnemyController rightAttackers;
		[SerializeField] private AttackThresholdLevers attackThresholdInfo;
		[SerializeField] private HorizontalSpawnDistance horizontalDistances;
		[SerializeField] private int introductionZone = 1;

		private float currentAttackThreshold;
		private float totalDistanceLastFrame;
		private float thresholdAccumulator;
		/// <summary>
		/// Cleared by PortalUsedMessage and set again by StartBackAttackTrackingMessage, which also
		/// restarts the accumulator.
		/// </summary>
		private bool isTracking = true;

		private void Start()
		{
			currentAttackThreshold = NewAttackThreshold();
			SetSpawnDifficulty(GameManager.Instance.CurrentLevelCycle);
			GameManager.Instance.OnDifficultyIncreased += IncreaseDifficulty;
			MessageBus.Instance.AddReceiver(Message.MessageType.SystemEvent, ProcessSystemEvents);
		}

		private void OnDestroy()
		{
			// The GameManager unsubscribe is skipped when its instance is already null, but the
			// bus receiver is still removed.
			if (GameManager.Instance != null) GameManager.Instance.OnDifficultyIncreased -= IncreaseDifficulty;
			MessageBus.Instance.RemoveReceiver(Message.MessageType.SystemEvent, ProcessSystemEvents);
		}

		private void ProcessSystemEvents(Message msg)
		{
			if (msg is BackAttackWarningMessage)
			{
				BackAttackWarningMessage bmsg = msg as BackAttackWarningMessage;

				// This controller only publishes warnings with IsStarting true, so it launches
				// attackers only in response to warnings published elsewhere with IsStarting
				// false.
				if (!bmsg.IsStarting)
				{
					if (bmsg.Direction == WarningSign.AttackDirection.Left)
					{
						leftAttackers.Attack();
					}
					else
					{
						rightAttackers.Attack();
					}
				}
			}
			else if (msg is ResetGameMessage || msg is GameResetMessage || msg is FinishLightSpeedTransitionOutMessage)
			{
				ResetAccumulator();
			}
			else if(msg is PortalUsedMessage)
			{
				isTracking = false;
			}
			else if(msg is StartBackAttackTrackingMessage)
			{
				isTracking = true;
				ResetAccumulator();
			}
		}

		private void ResetAccumulator()
		{
			currentAttackThreshold = NewAttackThreshold();
			thresholdAccumulator = 0;
			// The baseline is moved to the current distance so that the next delta excludes
			// distance covered before the reset.
			totalDistanceLastFrame = GameManager.Instance.DistanceTravelled;
		}

		private void IncreaseDifficulty()
		{
			SetSpawnDifficulty(GameManager.Instance.CurrentLevelCycle);
		}

		private void SetSpawnDifficulty(int difficulty)
		{
			Vector3 left = leftAttackers.transform.localPosition;
			Vector3 right = rightAttackers.transform.localPosition;

			float distance = 0;

			switch(difficulty)
			{
				case 0:
					distance = horizontalDistances.Easy;
					break;
				case 1:
					distance = horizontalDistances.Medium;
					break;
				case 2:
				// Any cycle other than 0 or 1, including negative values or anything above 2, uses
				// the Hard spacing.
				default:
					distance = horizontalDistances.Hard;
					break;
			}

			// The groups are placed symmetrically around the parent, at -distance and +distance on
			// x, and keep their own y and z.
			leftAttackers.transform.localPosition = new Vector3(-distance, left.y, left.z);
			rightAttackers.transform.localPosition = new Vector3(distance, right.y, right.z);
		}

		private void Update()
		{
			if(GameManager.Instance.ZonesPastCount >= introductionZone && isTracking)
			{
				UpdateAttackInfo();
			}
		}

		private void UpdateAttackInfo()
		{
			// Only the distance covered since the previous tracked frame is added.
			thresholdAccumulator += GameManager.Instance.DistanceTravelled - totalDistanceLastFrame;

			//If we reach our threshold value an attack is triggered
			if(thresholdAccumulator >= currentAttackThreshold)
			{
				// The int overload of Range excludes the upper bound, so this returns 0 or 1 with
				// equal odds.
				int choice = UnityEngine.Random.Range(0,2);

				if(choice == 0)
				{
					AttackLeft();
				}
				else
				{
					AttackRight();
				}
				
				// After every attack the count restarts from zero against a freshly rolled
				// threshold.
				thresholdAccumulator = 0;
				currentAttackThreshold = NewAttackThreshold();
			}

			totalDistanceLastFrame = GameManager.Instance.DistanceTravelled;
			
		}

		/// <summary>
		/// The threshold shrinks as more zones are passed. For example, with start 100, Decrementor
		/// 5 and 4 zones past, the base is 80. With variance 10 the roll falls in [70, 90], and the
		/// result is floored at MinimumThreshold.
		/// </summary>
		private float NewAttackThreshold()
		{
			float min = attackThresholdInfo.MinimumThreshold;
			float start = attackThresholdInfo.StartThreshold;
			float decrement = GameManager.Instance.ZonesPastCount * attackThresholdInfo.Decrementor;
			float variance = attackThresholdInfo.Variance;

			float threshold = start - decrement;
			threshold = UnityEngine.Random.Range(threshold - variance, threshold + variance);

			return Mathf.Max(min, threshold);

		}

		private void AttackLeft()
		{
			MessageBus.Instance.PublishMessage(new BackAttackWarningMessage(true, WarningSign.AttackDirection.Left));
		}

		private void AttackRight()
		{
			MessageBus.Instance.PublishMessage(new BackAttackWarningMessage(true, WarningSign.AttackDirection.Right));
		}	
	}

	public partial class BackAttackController
	{

		[System.Serializable]
		private struct AttackThresholdLevers
		{
			public float StartThreshold;
			public float MinimumThreshold;
			public float Decrementor;
			public float Variance;
		}
		
		[System.Serializable]
		private struct HorizontalSpawnDistance
		{
			public float Easy;
			public float Medium;
			public float Hard;
		}
	}
}
