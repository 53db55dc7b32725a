using UnityEngine;
using GarnoLin.Infinity.Utilities;

using Assets.Utilities.MessageBus;
using System;

namespace Assets.Scripts.Rewards {
	public class RewardProcessor : MonoBehaviour {

		void Start() {
			MessageBus.Instance.AddReceiver (Message.MessageType.SystemEvent, ProcessSystemEvents);
		}

		void OnDestroy() {
			MessageBus.Instance.RemoveReceiver (Message.MessageType.SystemEvent, ProcessSystemEvents);
		}

		void ProcessSystemEvents(Message msg) {
			if (msg is BugSquishedMessage) {
				Reward item = (msg as BugSquishedMessage).Gift;

				ApplyReward(item);
			}
		}

		void ApplyReward(Reward reward) {
			RewardType type = reward.Type;

			switch (type) {
				case RewardType.Bomb:
					GiveBombs(reward.Quantity);
					break;

				case RewardType.Coins:
					GiveCoins(reward.Quantity);
					break;

				case RewardType.Life:
					GiveLife(reward.Quantity);
					break;

				case RewardType.Portal:
					GivePortal(reward.Quantity);
					break;

			}

			UpdateMiniGameCounters ();
		}

		void GiveBombs(int count) {
            CharacterState.Instance.BombCount += count;
		}

		void GiveCoins(int count) {
			PlayerState.Instance.CoinsInBank += count;
		}

		void GiveLife(int count) {
			PlayerState.Instance.ExtraLives += count;
		}

		void GivePortal(int count) {
			PlayerState.Instance.Portals += count;
		}

		void UpdateMiniGameCounters() {
			float minutes = GetMinutesAdded(PlayerState.Instance.BugBonusTimes);
			DateTime nextUnlock = DateTime.Now.AddMinutes(minutes);

			PlayerState.Instance.NextMiniGameUnlock = nextUnlock;
			PlayerState.Instance.BugBonusTimes++;
		}

		float GetMinutesAdded(int timesPlayed) {
			float returnValue = 0;

			switch(timesPlayed) {
				case 0:
					returnValue = 1f;
					break;

				case 1:
					returnValue = 3f;
					break;

				case 2:
					returnValue = 5f;
					break;

				case 3:
					returnValue = 7f;
					break;

				case 4:
					returnValue = 10f;
					break;

				case 5:
					returnValue = 15f;
					break;

				case 6:
					returnValue = 25f;
					break;

				case 7:
					returnValue = 45f;
					break;

				case 8:
					returnValue = 60f;
					break;

				case 9:
					returnValue = 60f;
					break;

				case 10:
					returnValue = 60f;
					break;

				default:
					returnValue = 60f;
					break;
					
			}

			return returnValue;
		}
	}
}
