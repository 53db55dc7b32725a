namespace Assets.Scripts.UI.Overlays
{
  public class GoToStoreOverlay : ContinueDialogBase
  {
    protected override void Awake()
    {
      // Call parent awake/start
      base.Awake();

      // Set fields
      TypeOfOverlay = OverlayType.GoToStore;
    }
  }
}
