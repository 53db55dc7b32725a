/*
 * Gives every store-connection overlay the same entrance and exit clip names by overriding
 * OverlayBase's clip-name properties with fixed constants.
 */
namespace Assets.Scripts.UI.Overlays
{
    public abstract class StoreConnectOverlayBase : OverlayBase
    {
        private const string EntranceClip = "ConnectionGeneral_OL_Entrance";
        private const string ExitClip = "ConnectionGeneral_OL_Exit";

        protected override string EntranceClipName
        {
            get { return EntranceClip; }
        }

        protected override string ExitClipName
        {
            get { return ExitClip; }
        }
    }
}
