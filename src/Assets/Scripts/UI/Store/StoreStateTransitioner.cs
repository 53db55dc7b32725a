/*
 * Starts the store scene transitions: going to the game shows the transition image and fades the
 * music, and going to the store tells the transition component to load STORE and come back to
 * MainMenu.
 */
namespace Assets.Scripts.UI.Store
{
    using UI.MainMenu;

    public class StoreStateTransitioner : SceneTransitioner
    {
        public void TransitionToGame()
        {
            this.transitionImage.SetActive(true);
            AudioHelper.Instance.FadeOutBackgroundMusic(0.85f);
        }

        public void TransitionToStore()
        {
            var scene = ScenesType.Scenes.STORE;
            // The next scene is set on the PlayTransitionComplete component of the inherited
            // transitionImage.
            var scriptComponent = this.transitionImage.GetComponent<PlayTransitionComplete>();

            // Tell the store where to go when you're done here
            StoreTransitionComplete.SetBackScene(ScenesType.Scenes.MainMenu);
            scriptComponent.SetNextScene(scene);
        }
    }
}
