/*
 * System event describing a zone banner: zone name, subtitle, and flags for quest display and
 * light-speed mode. Passing only a zone name gets ZoneBannerBase.DefaultSubtitle and both flags
 * false.
 */
using Assets.Scripts.UI.Overlays;

namespace Assets.Utilities.MessageBus
{
    public class ShowZoneBannerMessage : Message
    {
        /// <summary>
        /// Overload choice follows the second argument: a bool lands here as showQuest, while a
        /// string selects the subtitle constructor below.
        /// </summary>
        public ShowZoneBannerMessage(string zone, bool showQuest = false, bool isLightSpeed = false)
            : this(zone, ZoneBannerBase.DefaultSubtitle, showQuest, isLightSpeed)
        {}

        public ShowZoneBannerMessage(string zone, string subtitle, bool showQuest = false, bool isLightSpeed = false)
            : base(MessageType.SystemEvent)
        {
            ZoneName = zone;
            Subtitle = subtitle;
            ShowQuest = showQuest;
            IsLightSpeed = isLightSpeed;
        }

        public string ZoneName { get; private set; }

        public string Subtitle { get; private set; }

        public bool ShowQuest { get; private set; }

        public bool IsLightSpeed { get; private set; }
    }
}
