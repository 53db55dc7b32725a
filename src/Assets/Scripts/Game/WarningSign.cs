/*
 * Shows a warning sprite and repeats its clip when a back-attack warning starts for this sign's
 * direction, then announces that the warning has ended. A starting BackAttackWarningMessage with a
 * matching Direction calls Warn. Continue, retry, explosion and boss-fight messages abort any
 * running warning. When the repeats finish, OnWarningFinished fires. Start hooks that event so it
 * publishes a non-starting BackAttackWarningMessage for the same direction.
 */
namespace Assets.Scripts.Game
{
	using System;
	using System.Collections;

	using GarnoLin.Infinity.InGame;

	using Assets.Scripts.SoundEffects;
	using Assets.Utilities.MessageBus;

	using UnityEngine;

	[RequireComponent(typeof(Animation))]
	public class WarningSign: MonoBehaviour
	{
		private const string ClipName = "WarningSign";
		
		public enum AttackDirection
		{
			Left, Right
		}
		public Action OnWarningFinished;
		#region INSPECTOR
		[SerializeField]
		private AttackDirection direction;
		[SerializeField]
		private int warnCount = 5;
		[SerializeField]
		private int warnCountMin = 3;
		[SerializeField]
		private int warnCountDecrementor = 1;
		[SerializeField]
		private GameObject sprite;
		#endregion

		private Animation anim;
		private int WarnCount
		{
			get
			{
				// With warnCount 5, decrementor 1 and minimum 3, cycle 0 gives 5 and cycle 1 gives
				// 4. Cycle 3 gives max(3, 2) = 3.
				return Mathf.Max(warnCountMin, warnCount - (GameManager.Instance.CurrentLevelCycle * warnCountDecrementor));
			}
		}
#region UNITY_CB
		private void Awake()
		{
			anim = GetComponent<Animation>();
		}
		
		private void Start()
		{
			// Hooks added here are removed in OnDestroy, so a destroyed sign stops receiving bus
			// messages.
			OnWarningFinished += PublishDoneMessage;
			MessageBus.Instance.AddReceiver(Message.MessageType.SystemEvent, ProcessSystemEvents);
			MessageBus.Instance.AddReceiver(Message.MessageType.NpcEvent, ProcessNPCEvents);

		}
		
		private void OnDestroy()
		{
			OnWarningFinished -= PublishDoneMessage;
			MessageBus.Instance.RemoveReceiver(Message.MessageType.SystemEvent, ProcessSystemEvents);
			MessageBus.Instance.RemoveReceiver(Message.MessageType.NpcEvent, ProcessNPCEvents);
		}

		private void ProcessSystemEvents(Message msg)
		{
			{
				var message = msg as BackAttackWarningMessage;
				if(message != null)
				{
					// Messages with IsStarting false, including this sign's own done message, are
					// consumed without action.
					if(message.IsStarting)
					{
						if(message.Direction == direction)
							Warn();
					}
					return;
				}
			}
			{
				var message = msg as ContinueMessage;
				if(message != null)
				{
					// Only a continue that will go ahead aborts the warning. A declined continue
					// leaves it running.
					if(message.WillContinue)
						AbortWarning();
					return;
				}
			}
			{
				var message = msg as RetryMessage;
				if(message != null)
				{
					AbortWarning();
					return;
				}
			}
			{
				var message = msg as CreateExplosionMessage;
				if(message != null)
				{
					AbortWarning();
					return;
				}
			}
		}

		private void ProcessNPCEvents(Message msg)
		{
			{
				var message = msg as BossFightStartMessage;
				if(message != null)
				{
					AbortWarning();
					return;
				}
			}
		}
#endregion
		private void AbortWarning()
		{
			// The coroutine stops before it can raise OnWarningFinished, so an aborted warning
			// publishes no done message.
			StopAllCoroutines();
			anim.Stop();
			anim.Rewind();
			sprite.SetActive(false);
		}

		public void Warn()
		{
			StartCoroutine(PlayWarningAndFinish());
		}
		
		private IEnumerator PlayWarningAndFinish()
		{
			sprite.SetActive(true);
			// WarnCount is read again on each pass, so a change in level cycle during a warning
			// changes how many repeats remain.
			for(int i = 0; i < WarnCount; i++)
			{
				anim.Play(ClipName);
				while(anim.isPlaying)
					yield return new WaitForEndOfFrame();
			}
			sprite.SetActive(false);
			if(OnWarningFinished != null)
				OnWarningFinished();
		}

		public void PlayWarningSound()
		{
			GameSoundEffects.Instance.PlayAttackWarning();
		}

		private void PublishDoneMessage()
		{
			MessageBus.Instance.PublishMessage(new BackAttackWarningMessage(false, direction));
		}
	} 


}
