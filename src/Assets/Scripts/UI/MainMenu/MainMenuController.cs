/*
 * Handles the main menu's play, rank, store and quest buttons. Each plays a click sound, then
 * either drives MainMenuStateTransitioner directly or publishes bus messages that other menu
 * scripts act on. Several handlers publish ColliderEnableMessage(false) so menu input is blocked
 * while a panel or transition takes over.
 */
using UnityEngine;
using Assets.Utilities;
using Assets.Utilities.MessageBus;
using Assets.Scripts.Online;
using GarnoLin.Infinity.Utilities;

namespace Assets.Scripts.UI.MainMenu {
    /// <summary>
    /// This class controls the primary buttons of the main menu.
    /// </summary>
    public class MainMenuController : MainMenuSubpanel {
        [SerializeField]
        private bool fakeLoadingInEditor = false;

        /// <summary>
        /// Found once in Start; the play and store clicks call into it.
        /// </summary>
        private MainMenuStateTransitioner trans;

        protected override void Start() {
            base.Start();
            trans = FindObjectOfType<MainMenuStateTransitioner>();
        }

        public void PlayButtonClicked() {
            Scripts.SoundEffects.MainMenuSoundEffects.Instance.PlayExcitingButtonClick();
            
            // While cloud saves are still loading, input is blocked and a wait is requested
            // instead of starting the game.
            if (ShouldWaitForCloudSaves()) {
                MessageBus.Instance.PublishMessage(new ColliderEnableMessage(false));
                MessageBus.Instance.PublishMessage(new WaitForLoadSavesMessage());
            } else {
                trans.TransitionToGame();
            }
        }
        
        public void RankButtonClicked() {
            Scripts.SoundEffects.MainMenuSoundEffects.Instance.PlayButtonClick();

            PersistentGameServices.Instance.SubmitScores();
            PersistentGameServices.Instance.SubmitAllCharacterScores();

            // Scores are submitted before the leaderboard opens; colliders are disabled only when
            // game services are not connected.
            if (!PersistentGameServices.IsConnected) {
                MessageBus.Instance.PublishMessage(new ColliderEnableMessage(false));
            }
            MessageBus.Instance.PublishMessage(new OpenLeaderboardsMessage());
        }
        
        public void StoreButtonClicked() {
            Scripts.SoundEffects.MainMenuSoundEffects.Instance.PlayButtonClick();

            MessageBus.Instance.PublishMessage(new ColliderEnableMessage(false));
            StoreTransitionComplete.SetBackScene(ScenesType.Scenes.MainMenu);
            // TransitionToStore only sets the destination, so TransitionToGame is still needed to
            // start the transition.
            trans.TransitionToStore();
            trans.TransitionToGame();
        }

        public void QuestButtonClicked() {
            Scripts.SoundEffects.MainMenuSoundEffects.Instance.PlayButtonClick();

            MessageBus.Instance.PublishMessage(new QuestMenuMessage(true));
            MessageBus.Instance.PublishMessage(new ColliderEnableMessage(false));
        }
        
        /// <summary>
        /// Outside the editor, this waits when cloud saves are on and no save is loaded yet; in the
        /// editor it waits only if fakeLoadingInEditor is set, so an editor run with the flag off
        /// returns false.
        /// </summary>
        private bool ShouldWaitForCloudSaves() {
            bool normalCondition = !Application.isEditor && 
                (PersistentGameServices.Instance.CloudSavesOn && !PersistentGameServices.Instance.SaveGameLoaded);

            bool fakeCondition = Application.isEditor && fakeLoadingInEditor;

            return normalCondition || fakeCondition;
        }
    }
}
