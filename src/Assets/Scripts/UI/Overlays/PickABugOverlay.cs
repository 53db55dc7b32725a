/*
 * The pick-a-bug overlay supplies its entrance and exit clip names to OverlayBase and reports
 * itself as OverlayType.Main in transition messages.
 */
namespace Assets.Scripts.UI.Overlays
{
    public class PickABugOverlay : OverlayBase
    {
        #region Fields
        private const string EntranceClip = "PickABug_OL_Entrance";
        private const string ExitClip     = "PickABug_OL_Exit";
        #endregion


        #region Properties
        protected override string EntranceClipName
        {
            get { return PickABugOverlay.EntranceClip; }
        }

        protected override string ExitClipName
        {
            get { return PickABugOverlay.ExitClip; }
        }
        #endregion

        #region Overrides
        protected override void Awake()
        {
            base.Awake();
            // This is set after base.Awake, so messages sent by its transitions carry Main.
            this.TypeOfOverlay = OverlayType.Main;
        }
        #endregion
    }
}
