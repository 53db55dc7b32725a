/*
 * Turns a ShowZoneBannerMessage into a visible zone banner built from one of three pooled prefabs.
 * Start registers all three prefabs with GameObjectManager and then subscribes to system events;
 * OnDestroy unregisters them and unsubscribes. Each message is routed to a prefab by its flags,
 * and the summoned banner receives the message's zone name and subtitle.
 */
namespace Assets.Scripts.UI.Overlays
{
    using GarnoLin.Infinity.InGame.Utilities;
    using GarnoLin.Infinity.Utilities;
    using Assets.Utilities.MessageBus;
    using UnityEngine;

    public class ZoneBannerController : PooledChoreographer
    {
        #region Fields
        [SerializeField]
        private OverlayInformation zoneBannerWithQuests;

        [SerializeField]
        private OverlayInformation zoneBannerNoQuests;

        [SerializeField]
        private OverlayInformation zoneBannerLightSpeed;
        #endregion

        #region Unity Methods
        private void Start()
        {
            // Prefabs are registered before the subscription below, so no message is handled for
            // an unregistered prefab.
            GameObjectManager.Instance.Register(zoneBannerWithQuests.OverlayPrefab.gameObject, 1, 1);
            GameObjectManager.Instance.Register(zoneBannerNoQuests.OverlayPrefab.gameObject, 1, 1);
            GameObjectManager.Instance.Register(zoneBannerLightSpeed.OverlayPrefab.gameObject, 1, 1);

            MessageBus.Instance.AddReceiver(Message.MessageType.SystemEvent, ProcessSystemEvents);
        }

        private void OnDestroy()
        {
            GameObjectManager.Instance.UnRegister(zoneBannerWithQuests.OverlayPrefab.gameObject);
            GameObjectManager.Instance.UnRegister(zoneBannerNoQuests.OverlayPrefab.gameObject);
            GameObjectManager.Instance.UnRegister(zoneBannerLightSpeed.OverlayPrefab.gameObject);
            MessageBus.Instance.RemoveReceiver(Message.MessageType.SystemEvent, ProcessSystemEvents);
        }
        #endregion

        #region Private Methods
        private void ProcessSystemEvents(Message msg)
        {
            if (msg is ShowZoneBannerMessage)
            {
                ShowZoneBannerMessage showMsg = msg as ShowZoneBannerMessage;

                // IsLightSpeed wins over ShowQuest: a message with both true gets the light-speed
                // banner, and one with both false gets the no-quest banner.
                if (showMsg.IsLightSpeed)
                    this.SummonLightSpeedZoneBanner(showMsg.ZoneName, showMsg.Subtitle);
                else if (showMsg.ShowQuest)
                    this.SummonDetailedZoneBanner(showMsg.ZoneName, showMsg.Subtitle);
                else
                    this.SummonSimpleZoneBanner(showMsg.ZoneName, showMsg.Subtitle);
            }
        }


        private void SummonSimpleZoneBanner(string zoneName, string subtitle)
        {
            this.SummonZoneBannerHelper(zoneName, subtitle, zoneBannerNoQuests);
        }

        private void SummonDetailedZoneBanner(string zoneName, string subtitle)
        {
            this.SummonZoneBannerHelper(zoneName, subtitle, zoneBannerWithQuests);
        }

        private void SummonLightSpeedZoneBanner(string zoneName, string subtitle)
        {
            this.SummonZoneBannerHelper(zoneName, subtitle, zoneBannerLightSpeed);
        }

        /// <summary>
        /// All three routes share this helper, so they differ only in which OverlayInformation is
        /// summoned.
        /// </summary>
        private void SummonZoneBannerHelper(string zoneName, string subtitle, OverlayInformation overlay)
        {
            GameObject bannerGo = this.SummonOverlayHelper(overlay);
            // The prefab must carry a ZoneBannerBase subclass; GetComponent on the base type finds
            // whichever subclass the prefab uses.
            ZoneBannerBase banner = bannerGo.GetComponent<ZoneBannerBase>();
            // The text is written on the instance SummonOverlayHelper returns, replacing whatever
            // that pooled object showed last.
            banner.ZoneName = zoneName;
            banner.Subtitle = subtitle;
        }
        #endregion
    }
}
