/*
 * A short-lived popup that shows a reward's icon and count. After `wait` seconds it publishes a
 * PopupDestroyedMessage with its type and quantity, then destroys itself. SetTypeAndCount has to
 * be called before the wait ends, otherwise the message carries default values.
 */
using UnityEngine;
using System.Collections;

using Assets.Utilities.MessageBus;
using Assets.Scripts.QuestSystem;

namespace Assets.Scripts.Rewards {
    public class RewardPopup : MonoBehaviour {

        /// <summary>
        /// These are sprite names passed to the tk2d sprite's SetSprite.
        /// </summary>
        private const string BombIcon = "Bomb";
        private const string CoinsIcon = "CoinsIcon";
        private const string SingleCoinIcon = "CoinLogoForTextBlock";
        private const string LifeIcon = "1Up";
        private const string BoostIcon = "044 portal UI";

        [SerializeField]
        private tk2dSprite icon;

        [SerializeField]
        private tk2dTextMesh count;
		float wait = 0.8f;

        RewardType type;

		int quantity;

        [SerializeField]
        private Vector3 singleCoinSpriteScale = new Vector3(3.5f, 3.5f, 1.0f);

        public void SetTypeAndCount(RewardType type, int count) {
			this.type = type;
			this.quantity = count;

            SetIcon(type, count);
            SetCount(type, count);
        }

		void Start() {
            // type and quantity are read only after the wait, so a SetTypeAndCount call made right
            // after Instantiate is reflected in the message.
            StartCoroutine (WaitDestroyNotify());
        }

        void SetIcon(RewardType type, int count) {
            // A type without a case here leaves the prefab's icon unchanged.
            switch (type) {
                case RewardType.Bomb:
                    icon.SetSprite(BombIcon);
                    break;

                case RewardType.Coins:
                    SetCoinIcon(count);
                    break;

                case RewardType.Life:
                    icon.SetSprite(LifeIcon);
                    break;

                case RewardType.Portal:
                    icon.SetSprite(BoostIcon);
                    break;
            }
        }

        void SetCoinIcon(int count) {
            // A single coin uses its own sprite and scale. The scale is not reset for other
            // counts.
            if (count == 1) {
                icon.SetSprite(SingleCoinIcon);
                icon.scale = singleCoinSpriteScale;

            } else {
                icon.SetSprite(CoinsIcon);
            }
        }

        void SetCount(RewardType type, int count) {
            // A non-coin reward with a count of 1 or less shows no text.
            if (count <= 1 && type != RewardType.Coins) {
                this.count.text = string.Empty;
                return;
            }

            string output = count.ToString();

            // Counts are prefixed with "x " except coin counts of 10 or more: Life 3 becomes "x
            // 3", Coins 5 becomes "x 5", Coins 25 becomes "25".
            if (type != RewardType.Coins || (type == RewardType.Coins && count < 10)) {
                output = "x " + output;
            }

            this.count.text = output;
        }

		IEnumerator WaitDestroyNotify() {
			yield return new WaitForSeconds (wait);

			// The message is published before Destroy, while the popup's fields are still valid.
			MessageBus.Instance.PublishMessage (new PopupDestroyedMessage(type, quantity));

			Destroy (this.gameObject);
		}
    }
}
