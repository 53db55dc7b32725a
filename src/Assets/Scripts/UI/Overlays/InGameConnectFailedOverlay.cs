/*
 * Shows the connection-failed panel with its input blocked until the entrance transition
 * completes. Initiate disables the colliders and hooks EnableColliders to transInDoneCB.
 * TransitionOut disables them again before exiting. OnDestroy removes the hook.
 */
using UnityEngine;

namespace Assets.Scripts.UI.Overlays
{
  /// <summary>
  /// Overlay for connection failed panel
  /// </summary>
  [RequireComponent(typeof(ColliderEnableListener))]
  public class InGameConnectFailedOverlay : OverlayBase
  {
    // Constants
    private const string EntranceClip = "InGame_ConnectionFailed_OL_Entrance";
    private const string ExitClip = "InGame_ConnectionFailed_OL_Exit";

    // Private fields
    private ColliderEnableListener colliderToggle;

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
      colliderToggle = GetComponent<ColliderEnableListener>();
      TypeOfOverlay = OverlayType.ConnectionFailed;
    }

    private void OnDestroy()
    {
      transInDoneCB -= colliderToggle.EnableColliders;
    }

    /// <inheritdoc />
    public override void Initiate()
    {
      colliderToggle.DisableColliders();
      // Subscribing only when the callback is empty keeps a reused pooled instance from adding
      // EnableColliders twice.
      if (transInDoneCB == null)
      {
        transInDoneCB += colliderToggle.EnableColliders;
       }
      base.Initiate();
    }

    /// <inheritdoc />
    public override void TransitionOut()
    {
      // Disabling first stops taps from registering during the exit animation.
      colliderToggle.DisableColliders();
      base.TransitionOut();
    }
  }
}
