/*
 * A zone banner variant that only names its entrance and exit clips; name, subtitle and auto-exit
 * come from ZoneBannerBase.
 */
namespace Assets.Scripts.UI.Overlays
{
    /// <summary>
    /// Zone banner that simply displays a zone name and subtitle.
    /// </summary>
    public class ZoneBannerSimple : ZoneBannerBase
    {
        #region Fields
        /// <summary>
        /// This clip is played through OverlayBase's Animation component, which must hold a clip of
        /// this name.
        /// </summary>
        private const string EntranceClip = "SimpleZoneBanner_OL_Entrance";
        private const string ExitClip     = "SimpleZoneBanner_OL_Exit";
        #endregion


        #region Properties
        protected override string EntranceClipName
        {
            get { return ZoneBannerSimple.EntranceClip; }
        }

        protected override string ExitClipName
        {
            get { return ZoneBannerSimple.ExitClip; }
        }
        #endregion
    }
}
