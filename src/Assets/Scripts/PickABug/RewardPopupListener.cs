/*
 * Reacts to every BugSquishedMessage by spawning a popup at the squish location, showing the
 * gift's type and quantity, and playing the reward sound. Registration in Start is undone in
 * OnDestroy.
 */
using UnityEngine;

using Assets.Utilities.MessageBus;
using Assets.Scripts.Rewards;
using Assets.Scripts.SoundEffects;

namespace Assets.Scripts.PickABug {
	public class RewardPopupListener : MonoBehaviour {

		[SerializeField]
		private RewardPopup prefab;
 
		

		void Start() {
			MessageBus.Instance.AddReceiver (Message.MessageType.SystemEvent, ProcessSystemEvents);
		}

		void OnDestroy() {
			MessageBus.Instance.RemoveReceiver (Message.MessageType.SystemEvent, ProcessSystemEvents);		
		}

		void ProcessSystemEvents(Message msg) {
			if (msg is BugSquishedMessage) {
				Transform location = (msg as BugSquishedMessage).Location;
				Reward item = (msg as BugSquishedMessage).Gift;

				GameObject instance = Instantiate (prefab.gameObject);
				// The position is copied once, so the popup does not follow the location Transform
				// afterwards.
				instance.transform.position = location.position;
				instance.GetComponent<RewardPopup>().SetTypeAndCount(type: item.Type, count: item.Quantity);

				MiniGameSoundEffects.Instance.PlayRewardClip();
			}
		}
	}
}
