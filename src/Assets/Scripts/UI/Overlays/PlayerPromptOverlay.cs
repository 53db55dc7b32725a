/*
 * The player prompt overlay only names its entrance and exit clips and sets OverlayType.Prompt;
 * all transition behaviour comes from OverlayBase.
 */
using UnityEngine;

namespace Assets.Scripts.UI.Overlays
{
    public class PlayerPromptOverlay : OverlayBase
    {
        #region Fields
        // Animation names
        private const string EntranceClip = "PlayerPrompt_OL_Entrance";
        private const string ExitClip     = "PlayerPrompt_OL_Exit";
        #endregion


        #region Properties
        protected override string EntranceClipName
        {
            get { return PlayerPromptOverlay.EntranceClip; }
        }

        protected override string ExitClipName
        {
            get { return PlayerPromptOverlay.ExitClip; }
        }
        #endregion


        #region Overrides
        protected override void Awake()
        {
            base.Awake();
            // This is set in Awake, before any transition can build its done message from
            // TypeOfOverlay.
            this.TypeOfOverlay = OverlayType.Prompt;
        }
        #endregion
    }
}
