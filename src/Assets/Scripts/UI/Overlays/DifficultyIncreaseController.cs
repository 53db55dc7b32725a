/*
 * Holds back the difficulty-increase overlay until the zone banner has left the screen. A
 * LevelCycleDifficultyIncrementedMessage only marks a summon as pending. The next
 * TransitionOutDoneMessage for ZoneBanner clears that mark and summons the pooled overlay. The
 * prefab is registered in Start and unregistered with the bus receiver in OnDestroy.
 */
using GarnoLin.Infinity.InGame.Utilities;
using Assets.Utilities.MessageBus;
using UnityEngine;

namespace Assets.Scripts.UI.Overlays
{
  /// <summary>
  /// Singleton controller, controls summoning of difficulty increase overlay
  /// </summary>
  public class DifficultyIncreaseController : PooledChoreographer
  {
    [SerializeField]
    private OverlayInformation difficultyIncrease;
    /// <summary>
    /// This is a flag, not a count, so several increments before the banner exits produce one
    /// summon.
    /// </summary>
    private bool isDiffUpEnqueued;

    private void Start()
    {
      GameObjectManager.Instance.Register
        (difficultyIncrease.OverlayPrefab.gameObject, 1, 1);
      MessageBus.Instance.AddReceiver(Message.MessageType.SystemEvent, ProcessSystemEvents);
    }

    private void OnDestroy()
    {
      GameObjectManager.Instance.UnRegister(difficultyIncrease.OverlayPrefab.gameObject);
      MessageBus.Instance.RemoveReceiver(Message.MessageType.SystemEvent, ProcessSystemEvents);
    }

    private void ProcessSystemEvents(Message msg)
    {
      // Monitor when difficulty is increased
      if (msg is LevelCycleDifficultyIncrementedMessage)
      {
        // Enqueue the call back
        isDiffUpEnqueued = true;
      }
      else if (isDiffUpEnqueued && msg is TransitionOutDoneMessage)
      {
        var overlayType = (msg as TransitionOutDoneMessage).Type;
        // Exits of other overlays leave the summon pending.
        if (overlayType == OverlayType.ZoneBanner)
        {
          // Dequeue call back and summon overlay
          isDiffUpEnqueued = false;
          SummonOverlayHelper(difficultyIncrease);
        }
      }
    }
  }
}
