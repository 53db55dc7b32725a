/*
 * The overlay that covers the screen between scenes. A scene that opens under it uncovers itself
 * at Start; ToMainMenu and ToMiniGame cover the screen again and then load the main menu or the
 * pick-a-bug mini-game. Its transitions are announced as OverlayType.Transition.
 */
using UnityEngine;

namespace Assets.Scripts.UI.Overlays
{
    public class TransitionManager : OverlayBase
    {
        private const string EntranceClip = "Transition_OL_Entrance";
        private const string ExitClip = "Transition_OL_Exit";

        private const string MainMenuScene = "MainMenu";
        private const string MiniGameScene = "PickABug";

        private string nextScene;

        protected override string EntranceClipName { get { return EntranceClip; } }

        protected override string ExitClipName { get { return ExitClip; } }

        protected override void Awake()
        {
            base.Awake();
            TypeOfOverlay = OverlayType.Transition;
            transInDoneCB += LoadNextScene;
        }

        private void Start()
        {
            TransitionOut();
        }

        public void ToMainMenu()
        {
            CoverAndLoad(MainMenuScene);
        }

        public void ToMiniGame()
        {
            CoverAndLoad(MiniGameScene);
        }

        private void CoverAndLoad(string scene)
        {
            nextScene = scene;
            gameObject.SetActive(true);
            TransitionIn();
        }

        private void LoadNextScene()
        {
            Application.LoadLevel(nextScene);
        }
    }
}
