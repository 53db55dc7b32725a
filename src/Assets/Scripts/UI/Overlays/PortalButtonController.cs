/*
 * Offers the portal button once per run. The first time the zone banner overlay finishes
 * transitioning out, the pooled portal button is summoned if the player holds at least one portal,
 * and a reference to it is kept. A retry message clears the once-only flag and returns any
 * summoned button, so the next run can offer it again.
 */
using Assets.Scripts.QuestSystem;
using Assets.Utilities.MessageBus;
using GarnoLin.Infinity.InGame.Utilities;
using GarnoLin.Infinity.Utilities;
using UnityEngine;

namespace Assets.Scripts.UI.Overlays
{
    /// <summary>
    /// A controller object used to manage events for a summon based overlay easily
    /// </summary>
    public class PortalButtonController : PooledChoreographer
    {
        #region Prefabs
        [SerializeField]
        private OverlayInformation portalButton;
        #endregion

        #region Unity Methods
        /// <summary>
        /// Performs initializations
        /// </summary>
        private void Start()
        {
            GameObjectManager.Instance.Register(portalButton.OverlayPrefab.gameObject, 1, 1);

            MessageBus.Instance.AddReceiver(Message.MessageType.SystemEvent, ProcessSystemEvents);
        }

        /// <summary>
        /// Releases resources that held in pipeline
        /// </summary>
        private void OnDestroy()
        {
            GameObjectManager.Instance.UnRegister(portalButton.OverlayPrefab.gameObject);

            MessageBus.Instance.RemoveReceiver(Message.MessageType.SystemEvent, ProcessSystemEvents);
        }
        #endregion

        #region Helper Methods
        private void ProcessSystemEvents(Message msg)
        {
            if (msg is TransitionOutDoneMessage)
            {
                OverlayType type = (msg as TransitionOutDoneMessage).Type;

                // offeredPortal makes this fire only on the first banner exit of a run; later
                // banner exits do nothing, even if the first one summoned no button because the
                // player had zero portals.
                if (type == OverlayType.ZoneBanner && !offeredPortal)
                {
                    offeredPortal = true;

                    if (PlayerState.Instance.Portals > 0)
                    {
                        summonedButton = SummonOverlayHelper(portalButton).GetComponent<OverlayBase>();
                    }
                }
            }
            else if (msg is RetryMessage)
            {
                offeredPortal = false;

                // The null check covers runs in which no button was summoned, such as when the
                // player had no portals.
                if(summonedButton != null)
                    summonedButton.Return();
            }
        }
        #endregion

        #region Internal State
        /// <summary>
        /// Set by the first zone banner exit and cleared only by a retry message.
        /// </summary>
        bool offeredPortal = false;

        OverlayBase summonedButton = null;
        #endregion
    }
}
