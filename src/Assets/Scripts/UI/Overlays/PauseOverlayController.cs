/*
 * Listens on the message bus for system events and summons pooled overlays: a pause message that
 * starts a pause brings up the pause overlay, and a settings message asking to show brings up the
 * settings overlay. Both prefabs are registered with the object manager in Start and unregistered
 * in OnDestroy, and every summon goes through the inherited SummonOverlayHelper.
 */
using Assets.Utilities.MessageBus;
using GarnoLin.Infinity.InGame.Utilities;
using UnityEngine;

namespace Assets.Scripts.UI.Overlays
{
    /// <summary>
    /// A controller object used to manage events for a summon based overlay easily
    /// </summary>
    public class PauseOverlayController : PooledChoreographer 
    {
        #region Properties
        [SerializeField]
        private OverlayInformation pauseOverlay;

        [SerializeField]
        private OverlayInformation settingsOverlay;
        #endregion

        #region Unity Methods
        /// <summary>
        /// Performs initializations
        /// </summary>
        private void Start()
        {
            GameObjectManager.Instance.Register(pauseOverlay.OverlayPrefab.gameObject, 1, 1);
            GameObjectManager.Instance.Register(settingsOverlay.OverlayPrefab.gameObject, 1, 1);

            // The bus subscription comes after both registrations, so no message can reach the
            // summon path here before its prefabs are registered.
            MessageBus.Instance.AddReceiver(Message.MessageType.SystemEvent, ProcessSystemEvents);
        }

        /// <summary>
        /// Releases resources that held in pipeline
        /// </summary>
        private void OnDestroy()
        {
            GameObjectManager.Instance.UnRegister(pauseOverlay.OverlayPrefab.gameObject);
            GameObjectManager.Instance.UnRegister(settingsOverlay.OverlayPrefab.gameObject);

            MessageBus.Instance.RemoveReceiver(Message.MessageType.SystemEvent, ProcessSystemEvents);
        }
        #endregion

        #region Helper Methods
        private void ProcessSystemEvents(Message msg)
        {
            if (msg is PauseMessage)
            {
                PauseMessage pauseMsg = (msg as PauseMessage);

                // A pause message with StartPause false, which the pause overlay publishes when
                // the player continues, is ignored; only the start of a pause summons.
                if (pauseMsg.StartPause)
                {
                    SummonOverlayHelper(pauseOverlay);
                }
            }
            else if (msg is ShowSettingsUIMessage)
            {
                ShowSettingsUIMessage settingsMsg = (msg as ShowSettingsUIMessage);

                // A settings message with Show false, which the pause overlay uses to come back
                // from settings, summons nothing here.
                if (settingsMsg.Show)
                {
                    SummonSettingsOverlay();
                }
            }
        }

        /// <summary>
        /// Summons the settings overlay
        /// </summary>
        private void SummonSettingsOverlay()
        {
            SummonOverlayHelper(settingsOverlay);
        }
        #endregion
    }
}
