/*
 * Shows a caller-supplied message on a tk2dTextMesh while keeping its colliders off between
 * Initiate and the end of the entrance transition. The colliders are switched on again through
 * transInDoneCB. SetCustomMessage is called by the controller right after summoning. TransitionOut
 * disables the colliders again before the exit animation starts.
 */
using UnityEngine;

namespace Assets.Scripts.UI.Overlays
{
  /// <summary>
  /// Overlay that shows a generic message.
  /// </summary>
  [RequireComponent(typeof(ColliderEnableListener))]
  public class ErrorMessageOverlay : OverlayBase
  {
    // Constants
    private const string EntranceClip = "GeneralSubOL_Horiz_Entrance";
    private const string ExitClip = "GeneralSubOL_Horiz_Exit";

    // Private fields
    [SerializeField]
    private tk2dTextMesh display;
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
      TypeOfOverlay = OverlayType.ErrorMessage;
    }

    private void OnDestroy()
    {
      if (transInDoneCB != null)
      {
        // Detaches the handler that Initiate attached.
        transInDoneCB -= colliderToggle.EnableColliders;
      }
    }

    /// <summary>
    /// Sets the text of the error message
    /// </summary>
    public void SetCustomMessage(string message)
    {
      display.text = message;
    }

    /// <inheritdoc />
    public override void Initiate()
    {
      colliderToggle.DisableColliders();
      // The handler is added only when the callback is empty, so repeated Initiate calls on a
      // reused instance do not stack it. It is also skipped if any other handler is already
      // present.
      if (transInDoneCB == null)
      {
        transInDoneCB += colliderToggle.EnableColliders;
       }
      base.Initiate();
    }

    /// <inheritdoc />
    public override void TransitionOut()
    {
      // The colliders are turned off before the exit animation, so no input reaches the panel
      // while it leaves.
      colliderToggle.DisableColliders();
      base.TransitionOut();
    }
  }
}
