/*
 * Passes the in-game UI's requests to the UI camera, whose UICameraReceiveMessageScript slides the
 * pause and settings buttons in and out. The pause button's press, or the back key in a running
 * game, pauses the game: the button slides out and PauseMessage goes on the bus.
 */
using Assets.Utilities.MessageBus;
using GarnoLin.Infinity.InGame;
using UnityEngine;

namespace Assets.Scripts.UI.InGame
{
    public class InGameUIMessenger : MonoBehaviour
    {
        [SerializeField]
        private GameObject uiCamera;

        /// <summary>
        /// The phone's back key pauses a running game as the pause button does.
        /// </summary>
        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape) && Time.timeScale > 0f && GameManager.Instance != null && GameManager.Instance.GameIsRunning)
            {
                PauseButtonClicked();
            }
        }

        public void PauseButtonClicked()
        {
            uiCamera.SendMessage("RemovePauseButton");
            MessageBus.Instance.PublishMessage(new PauseMessage(true));
        }

        public void ReturnPauseButton()
        {
            uiCamera.SendMessage("ReturnPauseButton");
        }

        public void RemoveSettingsButton()
        {
            uiCamera.SendMessage("RemoveSettingsButton");
        }
    }
}
