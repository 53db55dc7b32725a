using GarnoLin.Infinity.InGame;
using GarnoLin.Infinity.Utilities;
using Assets.Scripts.Online;
using Assets.Scripts.UI.Widgets;
using Assets.Utilities;
using Assets.Utilities.MessageBus;
using UnityEngine;

namespace Assets.Scripts.UI.Overlays
{
  /// <summary>
  /// Overlay that gives the user more life since death
  /// </summary>
  [RequireComponent(typeof(ColliderEnableListener))]
  public class ContinueOverlay : OverlayBase
  {
    // Constants
    private const string EntranceClip = "ContOL_Entrance";
    private const string ExitClip = "ContOL_Exit";
    private const float AnimationLength = 0.25f;
    private const int ExtraLifeCost = 3000;
    private const string AdsEditorMessage = "Advertisements must be tested on an Android Device.";

    // Private fields
    [SerializeField]
    private float countdownSeconds = 10f;
    [SerializeField]
    private LinearTimedCounter countdown;
    [SerializeField]
    private GameObject advertisementAndLifePanel;
    [SerializeField]
    private GameObject lifeOnlyPanel;
    [SerializeField]
    private GameObject advertisementOnlyPanel;

    private bool lifeConsumed;
    private bool advertisementRequested;
    private float startStamp;
    private float endStamp;
    private ColliderEnableListener colliderToggle;
    private ContinueAndDeathOverlayController controller;
    private MenuState internalState;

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

    /// <summary>
    /// Returns whether or not this overlay should be shown,
    /// true if the user has life, can afford to buy life
    /// or can watch an advertisement,
    /// false otherwise
    /// </summary>
    public static bool ShouldSummon()
    {
      return CanUseOrBuyLife() || CanUseAdvertisement();
    }

    private static bool CanUseOrBuyLife()
    {
      return PlayerState.Instance.ExtraLives > 0
              || PlayerState.Instance.CoinsInBank >= ExtraLifeCost;
    }

    private static bool CanUseAdvertisement()
    {
      if (GameManager.Instance.IsFirstZone)
      {
        return false;
      }
      return AdvertisementServices.Instance.IsUnityAdReady
      || AdvertisementServices.Instance.IsVungleAdReady;
    }

    /// <inheritdoc />
    protected override void Awake()
    {
      base.Awake();

      // Set fields
      TypeOfOverlay = OverlayType.Continue;
      colliderToggle = GetComponent<ColliderEnableListener>();
      controller = FindObjectOfType<ContinueAndDeathOverlayController>();
    }

    private void Start()
    {
      colliderToggle.DisableColliders();
      SetPanel();
      MessageBus.Instance.AddReceiver(Message.MessageType.SystemEvent, ProcessSystemEvents);
    }

    private void OnDestroy()
    {
      MessageBus.Instance.RemoveReceiver(Message.MessageType.SystemEvent, ProcessSystemEvents);
    }

    private void ProcessSystemEvents(Message msg)
    {
      switch (internalState)
      {
        case MenuState.Normal:
          ProcessNormalEvents(msg);
          break;
        case MenuState.UseLifeDialog:
          ProcessUseLifeEvents(msg);
          break;
        case MenuState.PurchaseLifeDialog:
          ProcessBuyLifeEvents(msg);
          break;
        case MenuState.ErrorMessage:
          ProcessErrorMessageEvents(msg);
          break;
      }
    }

    private void ProcessNormalEvents(Message msg)
    {
      if (msg is TransitionInDoneMessage)
      {
        // Activate colliders and start countdown to game over
        colliderToggle.EnableColliders();
        countdown.StartCounting(10, 0, countdownSeconds);
      }
      else if (msg is AdvertisementFinishedMessage && advertisementRequested)
      {
        AdvertisementRevive();
      }
      else
      {
        ProcessTimeOutShared(msg);
      }
    }

    private void ProcessUseLifeEvents(Message msg)
    {
      ProcessDialogEventHelper(msg, OverlayType.UseLife, ConsumeLife);
    }

    private void ProcessBuyLifeEvents(Message msg)
    {
      ProcessDialogEventHelper(msg, OverlayType.BuyLife, PurchaseLife);
    }

    private void ProcessErrorMessageEvents(Message msg)
    {
      if (msg is TransitionOutDoneMessage)
      {
        // Wait for error message transition to finish and re-activate this overlay
        var overlayType = (msg as TransitionOutDoneMessage).Type;
        if (overlayType == OverlayType.ErrorMessage)
        {
          internalState = MenuState.Normal;
          MessageBus.Instance.PublishMessage(new ColliderEnableMessage(
            true,
            OverlayType.Continue
            ));
        }
      }
      else
      {
        ProcessTimeOutShared(msg);
      }
    }

    private void SetPanel()
    {
      if (CanUseOrBuyLife() && CanUseAdvertisement())
      {
        advertisementAndLifePanel.SetActive(true);
        advertisementOnlyPanel.SetActive(false);
        lifeOnlyPanel.SetActive(false);
      }
      else if (CanUseOrBuyLife())
      {
        advertisementAndLifePanel.SetActive(false);
        advertisementOnlyPanel.SetActive(false);
        lifeOnlyPanel.SetActive(true);
      }
      else if (CanUseAdvertisement())
      {
        advertisementAndLifePanel.SetActive(false);
        advertisementOnlyPanel.SetActive(true);
        lifeOnlyPanel.SetActive(false);
      }
    }

    private void ProcessDialogEventHelper(Message msg, OverlayType filter, System.Action success)
    {
      if (msg is DialogResultMessage)
      {
        var type = (msg as DialogResultMessage).DialogType;
        var confirmed = (msg as DialogResultMessage).Result;

        if (type == filter && confirmed)
        {
          // Resume state and continue game
          success();
        }
        else if (type == filter)
        {
          // Resume state and repeat Normal Events
          countdown.ResumeCount();
          internalState = MenuState.Normal;
        }
      }
      else
      {
        ProcessTimeOutShared(msg);
      }
    }

    private void ProcessTimeOutShared(Message msg)
    {
      if (msg is CounterFinishedMessage)
      {
        // Continue with the game regardless
        MessageBus.Instance.PublishMessage(new ContinueMessage(false));
      }
    }

    /// <summary>
    /// Callback when the continue button is pressed
    /// </summary>
    public void OnContinuePressed()
    {
      if (PlayerState.Instance.ExtraLives != 0)
      {
        // Player has extra lives, show them a message to confirm
        internalState = MenuState.UseLifeDialog;
        SummonExtraLifeOverlay();
      }
      else if (PlayerState.Instance.ExtraLives == 0
        && PlayerState.Instance.CoinsInBank >= ExtraLifeCost)
      {
        // Player has no lives left but has enough to purchase one
        internalState = MenuState.PurchaseLifeDialog;
        SummonPurchaseLifeOverlay();
      }
    }

    /// <summary>
    /// Callback for the Advertisements button
    /// </summary>
    public void OnAdvertisementPressed()
    {
      if (!Application.isEditor)
      {
        // Pause countdown until the player has well, finished watching their ad
        countdown.PauseCount();
        advertisementRequested = true;
        if (AdvertisementServices.Instance.IsVungleAdReady)
        {
          AdvertisementServices.Instance.PlayVungleAd();
        }
        else if (AdvertisementServices.Instance.IsUnityAdReady)
        {
          AdvertisementServices.Instance.PlayUnityAd();
        }
      }
      else
      {
        internalState = MenuState.ErrorMessage;
        SummonErrorMessage(AdsEditorMessage);
      }
    }

    /// <summary>
    /// Callback for when the skip button is pressed
    /// </summary>
    public void OnSkipPressed()
    {
      // Do nothing, just game over, no life consumed, no coins required
      countdown.PauseCount();
      colliderToggle.DisableColliders();
      TransitionOut();

      MessageBus.Instance.PublishMessage(new ContinueMessage(false));
    }

    /// <summary>
    /// Callback for after purchace life dialog is confirmed
    /// </summary>
    public void PurchaseLife()
    {
      // Subtract Coins
      PlayerState.Instance.CoinsInBank -= ExtraLifeCost;

      // Give the player life before we consume it
      PlayerState.Instance.ExtraLives++;
      ConsumeLife();
    }

    /// <summary>
    /// Callback for when the player chooses to use a life
    /// </summary>
    public void ConsumeLife()
    {
      // Pause countdown
      countdown.PauseCount();

      // Consume a life
      PlayerState.Instance.ExtraLives--;

      ConsumeLifeHelper();
    }

    private void ConsumeLifeHelper()
    {
      // Enqueue call back
      transOutDoneCB += FinishLifeTransaction;

      colliderToggle.DisableColliders();
      TransitionOut();

      lifeConsumed = true;
    }

    private void OverlayEnableHelper(bool enable, GameObject overlay)
    {
      MessageBus.Instance.PublishMessage(new ColliderEnableMessage(!enable));
      overlay.SetActive(enable);
    }

    private void SummonExtraLifeOverlay()
    {
      colliderToggle.DisableColliders();
      countdown.PauseCount();
      controller.SummonUseLifeOverlay();
    }

    private void SummonPurchaseLifeOverlay()
    {
      colliderToggle.DisableColliders();
      countdown.PauseCount();
      controller.SummonBuyLifeOverlay();
    }

    private void SummonErrorMessage(string message)
    {
      colliderToggle.DisableColliders();
      controller.SummonErrorMessageOverlay(message);
    }

    private void AdvertisementRevive()
    {
      // Reset ad count
      SystemState.Instance.AdCount = 0;
      advertisementRequested = false;
      ConsumeLifeHelper();
    }

    /// <inheritdoc />
    public override void Initiate()
    {
      lifeConsumed = false;
      countdown.StartCounting(10, 0, countdownSeconds);
      countdown.Reset();
      internalState = MenuState.Normal;
      SetPanel();
      colliderToggle.DisableColliders();
      base.Initiate();
    }

    /// <inheritdoc />
    public override void TransitionIn()
    {
      if (IsTransitioning)
      {
        return;
      }

      colliderToggle.DisableColliders();
      base.TransitionIn();
    }

    private void FinishLifeTransaction()
    {
      // Dequeue call back
      transOutDoneCB -= FinishLifeTransaction;
      lifeConsumed = false;
      // We are now done and can let the game continue
      MessageBus.Instance.PublishMessage(new ContinueMessage(true));
    }

    private enum MenuState
    {
      Normal,
      UseLifeDialog,
      PurchaseLifeDialog,
      ErrorMessage,
    }
  }
}
