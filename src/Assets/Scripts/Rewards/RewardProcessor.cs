/*
 * Applies a squished bug's reward to the bomb, coin, life or portal count, then sets when the
 * mini-game next unlocks. Every squish both grants its reward and advances the play counter. The
 * receiver is added in Start and removed in OnDestroy.
 */
using UnityEngine;
using GarnoLin.Infinity.Utilities;

using Assets.Utilities.MessageBus;
using Assets.Scripts.Utilities;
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

			// This runs for every reward, including types that have no case above.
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
			// The wait is chosen by the number of earlier plays, and only then is the counter
			// incremented. For example, with BugBonusTimes at 0, FirstWait is added and the
			// counter becomes 1.
			float minutes = GetMinutesAdded(PlayerState.Instance.BugBonusTimes);
			// Uses local time, and the minutes may be fractional.
			DateTime nextUnlock = DateTime.Now.AddMinutes(minutes);

			PlayerState.Instance.NextMiniGameUnlock = nextUnlock;
			PlayerState.Instance.BugBonusTimes++;
		}

		float GetMinutesAdded(int timesPlayed) {
			float returnValue = 0;

			// Counts 0 through 10 map to eleven separate waits. Any other count, negative ones
			// included, gets DefaultWait.
			switch(timesPlayed) {
				case 0:
					returnValue = MiniGameRefreshIntervals.FirstWait;
					break;

				case 1:
					returnValue = MiniGameRefreshIntervals.SecondWait;
					break;

				case 2:
					returnValue = MiniGameRefreshIntervals.ThirdWait;
					break;

				case 3:
					returnValue = MiniGameRefreshIntervals.FourthWait;
					break;

				case 4:
					returnValue = MiniGameRefreshIntervals.FifthWait;
					break;

				case 5:
					returnValue = MiniGameRefreshIntervals.SixthWait;
					break;

				case 6:
					returnValue = MiniGameRefreshIntervals.SeventhWait;
					break;

				case 7:
					returnValue = MiniGameRefreshIntervals.EighthWait;
					break;

				case 8:
					returnValue = MiniGameRefreshIntervals.NinthWait;
					break;

				case 9:
					returnValue = MiniGameRefreshIntervals.TenthWait;
					break;

				case 10:
					returnValue = MiniGameRefreshIntervals.EleventhWait;
					break;

				default:
					returnValue = MiniGameRefreshIntervals.DefaultWait;
					break;
					
			}

			return returnValue;
		}
	}
}
