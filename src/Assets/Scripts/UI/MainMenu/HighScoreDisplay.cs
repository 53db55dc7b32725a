/*
 * Shows the player's highest score in a text mesh. It fills the text once in Start and refreshes
 * it whenever an UpdateScoreMessage arrives on the system-event channel.
 */
using UnityEngine;
using Assets.Utilities.MessageBus;
using Assets.Utilities;
using Assets.Scripts.UI.Quests;
using GarnoLin.Infinity.Utilities;

namespace Assets.Scripts.UI.MainMenu {
    public class HighScoreDisplay : MonoBehaviour {
        [SerializeField]
        private tk2dTextMesh display;

        private void Start() {
            display.text = PlayerState.Instance.HighestScore.ToString();

            MessageBus.Instance.AddReceiver(Message.MessageType.SystemEvent, ProcessSystemEvents);
        }
        
        private void OnDisable() {
            MessageBus.Instance.RemoveReceiver(Message.MessageType.SystemEvent, ProcessSystemEvents);
        }
        
        /// <summary>
        /// Every other system event is ignored; the text is reread from PlayerState instead of
        /// taken from the message.
        /// </summary>
        private void ProcessSystemEvents(Message msg) {
            if (msg is UpdateScoreMessage) {
                display.text = PlayerState.Instance.HighestScore.ToString();
            }
        }
    }
}
