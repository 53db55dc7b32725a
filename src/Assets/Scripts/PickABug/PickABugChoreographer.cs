/*
 * Drives the mini-game sequence by reacting to system messages on the message bus. The chain is:
 * transition out, then main overlay; main overlay in, then player prompt; prompt in, then bugs
 * spawn; a squish, then bugs are shooed; the reward popup is destroyed, then the reward overlay
 * appears; the reward overlay leaves, then the transition runs back to the main menu. The receiver
 * is registered in Start and removed in OnDestroy with the same delegate. Overlays are spawned as
 * children of this object, and each one's TransitionIn starts the step whose completion message
 * advances the chain.
 */
using UnityEngine;

using GarnoLin.Infinity.Utilities;
using Assets.Scripts.Rewards;
using Assets.Scripts.UI.Overlays;
using Assets.Scripts.SoundEffects;

using Assets.Utilities.MessageBus;

namespace Assets.Scripts.PickABug {
public class PickABugChoreographer :  MonoBehaviour {

		[SerializeField]
		private GameObject transitionOverlay;

        [SerializeField]
        private OverlayBase mainOverlayPrefab;

        GameObject mainOverlayInstance;

        [SerializeField]
        private OverlayBase playerPromptPrefab;

        GameObject playerPromptInstance;

        [SerializeField]
        private BugController bugController;

        [SerializeField]
        private OverlayBase rewardOverlayPrefab;

		GameObject rewardOverlayInstance;

		[SerializeField]
		private GameObject loadingOverlay;


        [SerializeField]
        private Vector3 promptSpawnLocalPosition = Vector3.zero;

        [SerializeField]
        private Vector3 rewardSpawnLocation = Vector3.zero;


        /// <summary>
        /// The scene opens with the transition overlay showing and the loading overlay hidden.
        /// </summary>
        void Awake() {
			transitionOverlay.SetActive (true);
			loadingOverlay.SetActive(false);
        }


        void Start() {
			MessageBus.Instance.AddReceiver (Message.MessageType.SystemEvent, ProcessSystemMessages);
		

		}

		void OnDestroy() {
			MessageBus.Instance.RemoveReceiver (Message.MessageType.SystemEvent, ProcessSystemMessages);
		}

		

		void ProcessSystemMessages(Message msg) {
			if (msg is TransitionOutDoneMessage) {
				// Overlay types without a case here are ignored.
				Assets.Scripts.UI.Overlays.OverlayType type = (msg as TransitionOutDoneMessage).Type;

				switch(type) {
				case Assets.Scripts.UI.Overlays.OverlayType.Transition:
					transitionOverlay.SetActive(false);
                    SummonMainOverlay();
					break;

				case Assets.Scripts.UI.Overlays.OverlayType.Reward:
					// The transition overlay is reactivated before ToMainMenu is called on its
					// TransitionManager.
					transitionOverlay.SetActive(true);
					transitionOverlay.GetComponent<TransitionManager>().ToMainMenu();
					break;

				}
            } else if (msg is TransitionInDoneMessage) {
                Assets.Scripts.UI.Overlays.OverlayType type = (msg as TransitionInDoneMessage).Type;

				switch(type) {
                    case Assets.Scripts.UI.Overlays.OverlayType.Main:
                        SummonPlayerPrompt();
                        break;

                    case Assets.Scripts.UI.Overlays.OverlayType.Prompt:
                        SummonBugs();
                        break;

                    case Assets.Scripts.UI.Overlays.OverlayType.Transition:
                        // Reaching the transition's fully-in state only shows the loading overlay.
                        loadingOverlay.SetActive (true);
                        break;
				}
            } else if (msg is BugSquishedMessage) {
                // Any BugSquishedMessage shoos the whole swarm, so one squish ends the picking.
                ShooBugs();
			} else if (msg is PopupDestroyedMessage) {
				RewardType type = (msg as PopupDestroyedMessage).Type;
				int amount = (msg as PopupDestroyedMessage).Quantity;

				// The reward overlay shows the type and count carried by the popup that just
				// closed.
				SummonRewardOverlay(type, amount);
            }
		}

        void SummonMainOverlay() {
            mainOverlayInstance = SummonOverlayHelper(prefab: mainOverlayPrefab.gameObject, 
                                                      spawnLocation: Vector3.zero);
		}

        void SummonPlayerPrompt() {
            playerPromptInstance = SummonOverlayHelper(prefab: playerPromptPrefab.gameObject,
                                                       spawnLocation: promptSpawnLocalPosition);
        }

        /// <summary>
        /// Parenting before setting localPosition makes spawnLocation relative to this object.
        /// </summary>
        GameObject SummonOverlayHelper(GameObject prefab, Vector3 spawnLocation) {
            GameObject instance = GameObject.Instantiate (prefab);
			instance.transform.parent = this.gameObject.transform;
			instance.transform.localPosition = spawnLocation;

            OverlayBase overlay = instance.GetComponent<OverlayBase>();
            overlay.TransitionIn();

            return instance;
        }

        void SummonBugs() {
			bugController.GenerateBugs ();
        }

        void ShooBugs() {
			bugController.ShooBugs ();
        }

		void SummonRewardOverlay(RewardType type, int count) {
			rewardOverlayInstance = SummonOverlayHelper(prefab: rewardOverlayPrefab.gameObject,
															   spawnLocation: rewardSpawnLocation);

			// The reward overlay prefab must carry a RewardOverlay component.
			rewardOverlayInstance.GetComponent<RewardOverlay> ().SetTypeAndCount (type: type, count: count);
        }
	}
}
