using Assets.Scripts.SoundEffects;
using Assets.Utilities.MessageBus;

namespace Assets.Scripts.UI.Overlays
{
  /// <summary>
  /// Overalay to show the player a banner that they are increasing their difficulty
  /// </summary>
  public class DifficultyIncreaseOverlay : OverlayBase
  {
    // Constants
    private const string EntranceClip = "DifficultyIncrease_OL_Entrance";
    private const string ExitClip = "DifficultyIncrease_OL_Exit";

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
      base.Awake();

      // Set fields
      TypeOfOverlay = OverlayType.DifficultyIncrease;
    }

    private void Start()
    {
      MessageBus.Instance.AddReceiver(Message.MessageType.SystemEvent, ProcessSystemEvents);
    }

    private void OnDestroy()
    {
      MessageBus.Instance.RemoveReceiver(Message.MessageType.SystemEvent, ProcessSystemEvents);
    }

    private void ProcessSystemEvents(Message msg)
    {
      // Monitor in case transition in state is done
      if (msg is TransitionInDoneMessage)
      {
        var overlayType = (msg as TransitionInDoneMessage).Type;
        if (overlayType == OverlayType.DifficultyIncrease)
        {
          // Next step is to transition out
          TransitionOut();
        }
      }
    }

    /// <summary>
    /// Callback for when the panel is shown
    /// </summary>
    public void PlaySwoosh()
    {
      GameSoundEffects.Instance.PlayPanelEffect();
    }

    /// <summary>
    /// Callback for when the difficulty increases
    /// </summary>
    public void PlayDifficultyUp()
    {
      GameSoundEffects.Instance.PlayDifficultyUp();
    }
  }
}
