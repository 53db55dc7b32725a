using Assets.Utilities.MessageBus;

namespace Assets.Scripts.UI.Overlays
{
  public class InGameSettingsOverlay : OverlayBase
  {
    // Constants for Art resources
    private const string EntranceClip = "SettingsMenuEntrance";
    private const string ExitClip = "SettingsMenuExit";

    /// <inheritdoc />
    protected override string EntranceClipName
    {
      get { return EntranceClip; }
    }

    /// <inheritdoc />
    protected override string ExitClipName
    {
      get { return ExitClip; }
    }

    /// <inheritdoc />
    protected override void Awake()
    {
      // Call parent awake/start
      base.Awake();

      // Set fields
      TypeOfOverlay = OverlayType.Settings;
    }

    /// <summary>
    /// Callback for when the exit button is clicked
    /// </summary>
    public void OnExitClicked()
    {
      MessageBus.Instance.PublishMessage(new ShowSettingsUIMessage(false));
      TransitionOut();
    }
  }
}
