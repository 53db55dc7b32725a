using System;
using Assets.Utilities.MessageBus;
using UnityEngine;

namespace Assets.Scripts.UI.Overlays
{
  /// <summary>
  /// Base class for all dialogs
  /// </summary>
  [RequireComponent(typeof(ColliderEnableListener))]
  public abstract class ContinueDialogBase : DialogBase
  {
    // All dialogs in general share the same clips
    private const string EntranceClip = "GeneralSubOL_Horiz_Entrance";
    private const string ExitClip = "GeneralSubOL_Horiz_Exit";

    private ColliderEnableListener colliderToggle;

    protected override string EntranceClipName
    {
      get { return EntranceClip; }
    }

    protected override string ExitClipName
    {
      get { return ExitClip; }
    }

    protected virtual void Awake()
    {
      base.Awake();

      colliderToggle = GetComponent<ColliderEnableListener>();
    }

    private void Start()
    {
      colliderToggle.DisableColliders();

      transOutDoneCB += ReactivateContinueOverlay;

      MessageBus.Instance.AddReceiver(Message.MessageType.SystemEvent, ProcessSystemEvents);
    }

    private void OnDestroy()
    {
      transOutDoneCB -= ReactivateContinueOverlay;

      MessageBus.Instance.RemoveReceiver(Message.MessageType.SystemEvent, ProcessSystemEvents);
    }

    private void ProcessSystemEvents(Message msg)
    {
      // Monitor in case transition in state is done
      if (msg is TransitionInDoneMessage)
      {
        var overlayType = (msg as TransitionInDoneMessage).Type;
        if (overlayType == TypeOfOverlay)
        {
          colliderToggle.EnableColliders();
        }
      }
    }

    /// <summary>
    /// Callback for Confirm event
    /// </summary>
    public override void OnConfirmPressed()
    {
      colliderToggle.DisableColliders();
      base.OnConfirmPressed();
    }

    /// <summary>
    /// Callback for Cancel event
    /// </summary>
    public override void OnCancelPressed()
    {
      colliderToggle.DisableColliders();
      base.OnCancelPressed();
    }

    /// <summary>
    /// Turns ContinueOverlay colliders back on
    /// </summary>
    private void ReactivateContinueOverlay()
    {
      MessageBus.Instance.PublishMessage(new ColliderEnableMessage(true, OverlayType.Continue));
    }
  }
}
