/*
 * A bug of the pick-a-bug mini-game. It holds the reward the bug controller drew for it; a tap,
 * which reaches the bug only while its collider is on, squishes it once: the bug turns into its
 * stain and tells the message bus where it was squished and what it gave.
 */
using UnityEngine;

using Assets.Scripts.Rewards;
using Assets.Utilities.MessageBus;

namespace Assets.Scripts.Common {
	[RequireComponent(typeof(Collider))]
	public class SquishableBug : MonoBehaviour {

		[SerializeField]
		private tk2dSprite sprite;

		[SerializeField]
		private string stainSprite = "BugStain";

		public Reward Items { get; set; }

		public bool IsSquished { get; private set; }

		void OnClick() {
			if (IsSquished || !GetComponent<Collider>().enabled) {
				return;
			}

			IsSquished = true;
			sprite.SetSprite(stainSprite);

			MessageBus.Instance.PublishMessage(new BugSquishedMessage(this.transform, Items));
		}
	}
}
