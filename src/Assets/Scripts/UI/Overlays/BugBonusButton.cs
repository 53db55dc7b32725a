/*
 * Shows either the enabled or the disabled bug-bonus button, and when disabled feeds the countdown
 * the unlock time. The check runs in Awake, so the right button is set before the first frame, and
 * again on each MiniGameUnlockedMessage.
 */
using UnityEngine;
using System;
using Assets.Utilities.MessageBus;
using Assets.Scripts.UI.Widgets;
using GarnoLin.Infinity.Utilities;

namespace Assets.Scripts.UI.Overlays
{
	public class BugBonusButton : MonoBehaviour
	{
		[SerializeField]
		private GameObject enabledButton;
		[SerializeField]
		private GameObject disabledButton;
		[SerializeField]
		private MiniGameCountdown countdown;

		private static bool IsGameUnlocked()
		{
			// Unlocked when BugBonusTimes is zero or the current local time is strictly past
			// NextMiniGameUnlock; at exactly that moment it still counts as locked.
			return PlayerState.Instance.BugBonusTimes == 0 || DateTime.Now.CompareTo(PlayerState.Instance.NextMiniGameUnlock) > 0;
		}
		
		void Awake()
		{
			UpdateInteractionFlow();
		}
		
		void Start()
		{
			MessageBus.Instance.AddReceiver(Message.MessageType.SystemEvent, ProcessSystemMessages);
		}

		void OnDestroy()
		{
			MessageBus.Instance.RemoveReceiver(Message.MessageType.SystemEvent, ProcessSystemMessages);
		}
		
		private void ProcessSystemMessages(Message msg)
		{
			if (msg is MiniGameUnlockedMessage)
				UpdateInteractionFlow();
		}
		
		private void UpdateInteractionFlow()
		{
			if (IsGameUnlocked())
				SetEnabledInteraction(true);
			else
			{
				SetEnabledInteraction(false);
				countdown.SetTime(PlayerState.Instance.NextMiniGameUnlock);
			}
		}
		
		private void SetEnabledInteraction(bool isUnlocked)
		{
			enabledButton.SetActive(isUnlocked);
			disabledButton.SetActive(!isUnlocked);
		}
	}
}
