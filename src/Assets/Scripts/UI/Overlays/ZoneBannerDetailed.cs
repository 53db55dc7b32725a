/*
 * A zone banner variant that only names its entrance and exit clips; everything else comes from
 * ZoneBannerBase.
 */
namespace Assets.Scripts.UI.Overlays
{
    /// <summary>
    /// Zone banner that displays a brief description of a quest.
    /// </summary>
    public class ZoneBannerDetailed : ZoneBannerBase
    {
        #region Fields
        /// <summary>
        /// This clip is played through OverlayBase's Animation component, which must hold a clip of
        /// this name.
        /// </summary>
        private const string EntranceClip = "DetailedZoneBanner_OL_Entrance";
        private const string ExitClip     = "DetailedZoneBanner_OL_Exit";
        #endregion


        #region Properties
        protected override string EntranceClipName
        {
            get { return ZoneBannerDetailed.EntranceClip; }
        }

        protected override string ExitClipName
        {
            get { return ZoneBannerDetailed.ExitClip; }
        }
        #endregion
    }
}
