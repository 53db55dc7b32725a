/*
 * Summons the continue, game-over and dialog overlays from a shared pool in response to system
 * events on the message bus. An UpdateChoreographyMessage shows the continue overlay only when its
 * Summon is Continue and ContinueOverlay.ShouldSummon() is true; every other case shows game over.
 * A ContinueMessage whose WillContinue is false also shows game over. The nine prefabs are
 * registered with GameObjectManager on the first Update and unregistered in OnDestroy, along with
 * the bus receiver. Other overlays, such as ContinueOverlay, open their dialogs through the public
 * Summon methods, which share the inherited SummonOverlayHelper.
 */
using Assets.Scripts.UI.InGame;
using Assets.Utilities.MessageBus;
using UnityEngine;

namespace Assets.Scripts.UI.Overlays
{
  /// <summary>
  /// Controller class to summon overlays
  /// </summary>
  public class ContinueAndDeathOverlayController : PooledChoreographer
  {
    /// <summary>
    /// Each OverlayInformation is assigned in the inspector, and its OverlayPrefab is both the
    /// object registered with the pool and the one summoned.
    /// </summary>
    [SerializeField]
    private OverlayInformation continueInfo;
    [SerializeField]
    private OverlayInformation buyLifeOverlay;
    [SerializeField]
    private OverlayInformation useLifeOverlay;
    [SerializeField]
    private OverlayInformation errorMessageOverlay;
    [SerializeField]
    private OverlayInformation gameOverInfo;
    [SerializeField]
    private OverlayInformation rateUsOverlay;
    [SerializeField]
    private OverlayInformation connectionFailedOverlay;
    [SerializeField]
    private OverlayInformation ratingRewardOverlay;
    [SerializeField]
    private OverlayInformation questRewardOverlay;

    private InGameUIMessenger deprecatedChoreographer;
    /// <summary>
    /// Stays false until the first Update, so prefab registration happens once, after Start has
    /// added the bus receiver.
    /// </summary>
    private bool initialized;

    private void Awake()
    {
      deprecatedChoreographer = FindObjectOfType<InGameUIMessenger>();
    }

    private void Start()
    {
      MessageBus.Instance.AddReceiver(Message.MessageType.SystemEvent, ProcessSystemEvents);
    }

    private void Update()
    {
      if (!initialized)
      {
        InitializePrefabs();
      }
    }

    private void OnDestroy()
    {
      // This must mirror InitializePrefabs, so adding an overlay field means adding both a
      // Register and an UnRegister call.
      GarnoLin.Infinity.InGame.Utilities.GameObjectManager.Instance.UnRegister(continueInfo.OverlayPrefab.gameObject);
      GarnoLin.Infinity.InGame.Utilities.GameObjectManager.Instance.UnRegister(buyLifeOverlay.OverlayPrefab.gameObject);
      GarnoLin.Infinity.InGame.Utilities.GameObjectManager.Instance.UnRegister(useLifeOverlay.OverlayPrefab.gameObject);
      GarnoLin.Infinity.InGame.Utilities.GameObjectManager.Instance.UnRegister(errorMessageOverlay.OverlayPrefab.gameObject);
      GarnoLin.Infinity.InGame.Utilities.GameObjectManager.Instance.UnRegister(gameOverInfo.OverlayPrefab.gameObject);
      GarnoLin.Infinity.InGame.Utilities.GameObjectManager.Instance.UnRegister(rateUsOverlay.OverlayPrefab.gameObject);
      GarnoLin.Infinity.InGame.Utilities.GameObjectManager.Instance.UnRegister(connectionFailedOverlay.OverlayPrefab.gameObject);
      GarnoLin.Infinity.InGame.Utilities.GameObjectManager.Instance.UnRegister(ratingRewardOverlay.OverlayPrefab.gameObject);
      GarnoLin.Infinity.InGame.Utilities.GameObjectManager.Instance.UnRegister(questRewardOverlay.OverlayPrefab.gameObject);
      MessageBus.Instance.RemoveReceiver(Message.MessageType.SystemEvent, ProcessSystemEvents);
    }

    private void InitializePrefabs()
    {
      // The flag is set before the Register calls, so a Register that throws is not retried on
      // every later frame.
      initialized = true;
      GarnoLin.Infinity.InGame.Utilities.GameObjectManager.Instance.Register(continueInfo.OverlayPrefab.gameObject, 1, 1);
      GarnoLin.Infinity.InGame.Utilities.GameObjectManager.Instance.Register(buyLifeOverlay.OverlayPrefab.gameObject, 1, 1);
      GarnoLin.Infinity.InGame.Utilities.GameObjectManager.Instance.Register(useLifeOverlay.OverlayPrefab.gameObject, 1, 1);
      GarnoLin.Infinity.InGame.Utilities.GameObjectManager.Instance.Register(errorMessageOverlay.OverlayPrefab.gameObject, 1, 1);
      GarnoLin.Infinity.InGame.Utilities.GameObjectManager.Instance.Register(gameOverInfo.OverlayPrefab.gameObject, 1, 1);
      GarnoLin.Infinity.InGame.Utilities.GameObjectManager.Instance.Register(rateUsOverlay.OverlayPrefab.gameObject, 1, 1);
      GarnoLin.Infinity.InGame.Utilities.GameObjectManager.Instance.Register(connectionFailedOverlay.OverlayPrefab.gameObject, 1, 1);
      GarnoLin.Infinity.InGame.Utilities.GameObjectManager.Instance.Register(ratingRewardOverlay.OverlayPrefab.gameObject, 1, 1);
      GarnoLin.Infinity.InGame.Utilities.GameObjectManager.Instance.Register(questRewardOverlay.OverlayPrefab.gameObject, 1, 1);
    }

    private void ProcessSystemEvents(Message msg)
    {
      if (msg is UpdateChoreographyMessage)
      {
        var summonType = (msg as UpdateChoreographyMessage).Summon;

        // For example, with Summon equal to Continue, no extra lives, fewer than 3000 coins and no
        // ad ready, ShouldSummon is false and the game-over overlay appears instead.
        if (summonType == OverlayType.Continue
          && ContinueOverlay.ShouldSummon())
        {
          SummonOverlayHelper(continueInfo);
        }
        else
        {
          SummonOverlayHelper(gameOverInfo);
        }
      }
      else if (msg is ContinueMessage)
      {
        var continueMsg = msg as ContinueMessage;

        // A true result summons nothing here. ContinueOverlay publishes false when its countdown
        // runs out or skip is pressed, and that path ends in game over.
        if (!continueMsg.WillContinue)
        {
          SummonOverlayHelper(gameOverInfo);
        }
      }
    }

    /// <summary>
    /// Summons the BuyLifeOverlay
    /// </summary>
    public void SummonBuyLifeOverlay()
    {
      SummonOverlayHelper(buyLifeOverlay);
    }

    /// <summary>
    /// Summons the UseLifeOverlay
    /// </summary>
    public void SummonUseLifeOverlay()
    {
      SummonOverlayHelper(useLifeOverlay);
    }

    /// <summary>
    /// Summons the ErrorMessageOverlay
    /// </summary>
    public void SummonErrorMessageOverlay(string message)
    {
      var overlay = SummonOverlayHelper(errorMessageOverlay);
      // The text is set after summoning, so it replaces whatever the reused pooled instance showed
      // last. The summoned object must carry an ErrorMessageOverlay component.
      overlay.GetComponent<ErrorMessageOverlay>().SetCustomMessage(message);
    }

    /// <summary>
    /// Summons the RateUsOverlay
    /// </summary>
    public void SummonRateUsOverlay()
    {
      SummonOverlayHelper(rateUsOverlay);
    }

    /// <summary>
    /// Summons the RatingRewardOverlay
    /// </summary>
    public void SummonRatingRewardOverlay()
    {
      SummonOverlayHelper(ratingRewardOverlay);
    }

    /// <summary>
    /// Summons the ConnectionFailedOverlay
    /// </summary>
    public void SummonConnectionFailedOverlay()
    {
      SummonOverlayHelper(connectionFailedOverlay);
    }

    /// <summary>
    /// Summons the QuestRewardOverlay
    /// </summary>
    public void SummonQuestRewardOverlay()
    {
      SummonOverlayHelper(questRewardOverlay);
    }
  }
}
