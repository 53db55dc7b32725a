namespace Assets.Scripts.UI.Overlays
{
    /// <summary>
    /// The overlay to buy a new life.
    /// </summary>
    public class UseLifeOverlay : ContinueDialogBase
    {
        #region Overrides
        protected override void Awake()
        {
            base.Awake();
            this.TypeOfOverlay = OverlayType.UseLife;
        }
        #endregion
    }
}
