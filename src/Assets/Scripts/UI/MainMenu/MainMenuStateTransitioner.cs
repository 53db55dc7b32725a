/*
 * Leaves the main menu scene by activating the inherited transition image and fading out the
 * music. Before that, it can point the image's PlayTransitionComplete at the store or the credits
 * scene. A GoToCreditsMessage on the system-event bus starts the credits route.
 */
using Assets.Scripts.UI.MainMenu;
using Assets.Utilities;
using Assets.Utilities.MessageBus;
using UnityEngine;

namespace Assets.Scripts.UI.MainMenu {
    /// <summary>
    /// Controls and transitions from the main menu scene.
    /// </summary>
    public class MainMenuStateTransitioner : SceneTransitioner {
        private void Start() {
            MessageBus.Instance.AddReceiver(Message.MessageType.SystemEvent, ProcessSystemEvents);
        }

        private void OnDestroy() {
            MessageBus.Instance.RemoveReceiver(Message.MessageType.SystemEvent, ProcessSystemEvents);
        }

        private void ProcessSystemEvents(Message msg) {
            if (msg is GoToCreditsMessage) {
                TransitionToCredits();
            }
        }

        public void TransitionToGame() {
            transitionImage.SetActive(true);
            AudioHelper.Instance.FadeOutBackgroundMusic();
            AmbientSoundHelper.Instance.FadeOutBackgroundMusic();
        }

        /// <summary>
        /// Sets the destination and the store's back scene without activating the image, so callers
        /// must follow with TransitionToGame.
        /// </summary>
        public void TransitionToStore() {
            ScenesType.Scenes nextScene = ScenesType.Scenes.STORE;
            
            PlayTransitionComplete transitionComplete = transitionImage.GetComponent<PlayTransitionComplete>();
            StoreTransitionComplete.SetBackScene(ScenesType.Scenes.MainMenu);
            transitionComplete.SetNextScene(nextScene);
        }
        
        public void TransitionToCredits() {
            PlayTransitionComplete transitionComplete = transitionImage.GetComponent<PlayTransitionComplete>();
            // Credits is named by a string, whereas the store route uses the scene enum.
            transitionComplete.NextScene = "Credits";
            
            TransitionToGame();
        }
    }
}
