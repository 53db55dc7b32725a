/*
 * Passes the in-game UI's requests to the UI camera, whose UICameraReceiveMessageScript slides the
 * pause and settings buttons in and out. The pause button's press pauses the game: the button
 * slides out and PauseMessage goes on the bus.
 */
using Assets.Utilities.MessageBus;
using UnityEngine;

namespace Assets.Scripts.UI.InGame
{
    public class InGameUIMessenger : MonoBehaviour
    {
        [SerializeField]
        private GameObject uiCamera;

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
