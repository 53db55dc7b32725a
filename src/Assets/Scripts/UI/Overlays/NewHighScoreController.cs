/*
 * Shows the pooled new-high-score overlay each time a NewHighScoreMessage arrives on the bus. The
 * prefab is registered with GameObjectManager in Start, and it is unregistered together with the
 * receiver in OnDestroy.
 */
using GarnoLin.Infinity.InGame.Utilities;
using Assets.Utilities.MessageBus;
using UnityEngine;

namespace Assets.Scripts.UI.Overlays
{
  /// <summary>
  /// Singleton controller, controls summoning of new high score overlay
  /// </summary>
  public class NewHighScoreController : PooledChoreographer
  {
    [SerializeField]
    private OverlayInformation newHighScoreOverlay;

    private void Start()
    {
      GameObjectManager.Instance.Register
        (newHighScoreOverlay.OverlayPrefab.gameObject, 1, 1);
      MessageBus.Instance.AddReceiver(Message.MessageType.SystemEvent, ProcessSystemEvents);
    }

    private void OnDestroy()
    {
      GameObjectManager.Instance.UnRegister(newHighScoreOverlay.OverlayPrefab.gameObject);
      MessageBus.Instance.RemoveReceiver(Message.MessageType.SystemEvent, ProcessSystemEvents);
    }

    private void ProcessSystemEvents(Message msg)
    {
      // Monitor when a new high score is reached
      if (msg is NewHighScoreMessage)
      {
        // No check guards this call, so each message triggers its own summon request.
        SummonOverlayHelper(newHighScoreOverlay);
      }
    }
  }
}
