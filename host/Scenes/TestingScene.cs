// The Testing scene: the test-scene helpers of src/Assets/Testing on their subjects. The automated
// setters each change their subject once after their delay; the pollers show their subject's value
// every frame; the manual helpers act on a tap. DebugCoins fills the wallet for testing the shops.
using Assets.Scripts.QuestSystem;
using Assets.Scripts.Rewards;
using Assets.Scripts.UI;
using Assets.Scripts.UI.Store;
using Assets.Scripts.UI.Widgets;
using Assets.Testing.Automated.IntegrationTests.Scripts;
using Assets.Testing.Manual.Scripts;
using Assets.Testing.Scripts;
using SIS;
using UnityEngine;

public static class TestingScene
{
    public static void Build()
    {
        Make.Add<UISoundEffectManager>(Make.Object("UISoundEffectManager"), new { buttonClick = Make.Clip("Click", 0.2f) });
        Make.Add<TutorialOverlaySoundEffects>(Make.Object("SoundEffects"), new { buttonClick = Make.Clip("Click", 0.2f), panelIntroOutro = Make.Clip("PanelEffect", 0.4f) });
        Make.Add<CleanUpgradeLevel>(Make.Object("DebugCoins"), new { walletStart = 10000L });

        // A level bar of five diodes, set to 3 after a second.
        var bar = Make.Object("LevelBar");
        var cells = new Diode[5];
        for (int i = 0; i < cells.Length; i++) cells[i] = Diode("Cell " + (i + 1), bar);
        var levelBar = Make.Add<LevelBar>(bar, new { cells });
        Make.Add<SetLevelBar>(Make.Object("SetLevelBar"), new { target = levelBar, level = 3, delay = 1f });
        Make.Add<LevelPoller>(Make.Object("LevelPoller"), new { subject = levelBar, display = Make.Text("Level", Make.Object("LevelDisplay")) });

        // A purchase button priced in coins, set to 5 after a second.
        var priceButton = Make.Add<PurchaseButton>(Make.Object("PriceButton"), new { priceDisplay = Make.Text("Coins", Make.Object("PriceButtonText"), "0") });
        Make.Add<SetPriceButton>(Make.Object("SetPriceButton"), new { target = priceButton, price = 5, delay = 1f });
        Make.Add<PricePoller>(Make.Object("PricePoller"), new { testSubject = priceButton, displayText = Make.Text("Price", Make.Object("PriceDisplay")) });
        var priceSource = Make.Text("PriceSource", null, "7");
        var priceSetter = Make.Add<PriceSetter>(Make.Object("PriceSetter"), new { sourceText = priceSource, testSubject = priceButton });
        StoreParts.Button("SetPrice", null, priceSetter.gameObject, "SetPrice");

        // A real-money purchase button, offline as its toggle: online after half a second, priced 2.99 after one, 0.00 after 1.5.
        var item = Make.Add<IAPItem>(Make.Object("IAPItem"), new { productId = Assets.Utilities.StoreKeys.SmallCoinPack, type = IAPType.consumable });
        var iapObject = Make.Object("IAPButton", item.gameObject);
        var iapButton = Make.Add<IAPPurchaseButton>(iapObject, new
        {
            onlineButton = Make.Object("Online", iapObject), offlineButton = Make.Object("Offline", iapObject), displayText = Make.Text("IAPPrice", iapObject, "$0.99"),
        });
        Make.Add<SetOnlineStatus>(Make.Object("SetOnlineStatus"), new { target = iapButton, onlineStatus = true, delay = 0.5f });
        Make.Add<SetIAPPrice>(Make.Object("SetIAPPrice"), new { target = iapButton, price = 2.99f, delay = 1f });
        Make.Add<SetIAPPriceText>(Make.Object("SetIAPPriceText"), new { target = iapButton, delay = 1.5f });
        Make.Add<IAPPricePoller>(Make.Object("IAPPricePoller"), new { testSubject = iapButton, displayText = Make.Text("IAPPriceShown", Make.Object("IAPPriceDisplay")) });
        var toggle = Make.Add<tk2dUIToggleButton>(Make.Object("OnlineToggle"), new { isOn = false, changeMethod = "UpdateTarget" });
        var imitator = Make.Add<OnlineStateImitator>(Make.Object("OnlineStateImitator"), new { referenceButton = toggle, testSubject = iapButton });
        Make.Set(toggle, "changeTarget", imitator.gameObject);
        var iapSource = Make.Text("IAPPriceSource", null, "4.99");
        var iapSetter = Make.Add<IAPPriceSetter>(Make.Object("IAPPriceSetter"), new { referenceText = iapSource, testSubject = iapButton });
        StoreParts.Button("SetIAPPriceNow", null, iapSetter.gameObject, "SetPrice");

        // A diode and its poller, switched by taps.
        var diode = Diode("Diode", null);
        Make.Add<StatePoller>(Make.Object("StatePoller"), new { subject = diode, display = Make.Text("State", Make.Object("StateDisplay")) });
        StoreParts.Button("DiodeOn", null, diode.gameObject, "TurnOn");
        StoreParts.Button("DiodeOff", null, diode.gameObject, "TurnOff");

        // A level indicator stepped by taps.
        var indicator = Make.Add<LevelIndicator>(Make.Object("LevelIndicator"), new { displayText = Make.Text("IndicatorLevel", Make.Object("IndicatorDisplay")), startLevel = 1 });
        StoreParts.Button("LevelUp", null, indicator.gameObject, "IncrementLevel");
        StoreParts.Button("LevelDown", null, indicator.gameObject, "DecrementLevel");

        // A counter counted from 0 to 100 over two seconds on a tap.
        var counter = Make.Add<LinearTimedCounter>(Make.Object("Counter"), new { display = Make.Text("CounterValue", Make.Object("CounterDisplay"), "0"), publishWhenFinished = false });
        var caller = Make.Add<CounterCaller>(Make.Object("CounterCaller"), new { target = counter });
        StoreParts.Button("StartCounting", null, caller.gameObject, "StartCounting");

        // Store items spawned into a panel.
        var template = Make.Object("StoreItem", Make.Object("Templates", null, false));
        var spawner = Make.Add<StoreItemSpawner>(Make.Object("StoreItemSpawner"), new { prefab = template, parent = Make.Object("SpawnedItems") });
        StoreParts.Button("Spawn", null, spawner.gameObject, "Spawn");

        // A progress bar of 50/100 stepped by taps, and the quest overlays fed by a faux quest of 40 bugs of 100.
        var progress = Make.Add<ProgressBar>(Make.Object("ProgressBar"), new { bar = Make.Add<tk2dSprite>(Make.Object("Bar")) });
        var progressCaller = Make.Add<ProgressBarCaller>(Make.Object("ProgressBarCaller"), new { bar = progress });
        StoreParts.Button("ProgressUp", null, progressCaller.gameObject, "IncrementProgress");
        StoreParts.Button("ProgressDown", null, progressCaller.gameObject, "DecrementProgress");
        Make.Add<ProgressBarPoller>(Make.Object("ProgressBarPoller"), new { target = progress, display = Make.Text("ProgressShown", Make.Object("ProgressDisplay")) });
        Make.Add<FauxQuestManager>(Make.Object("FauxQuestManager"), new { typeOfQuest = QuestType.EnemyQuest, thresholdValue = 100, currentCount = 40, typeOfReward = RewardType.Coins, rewardQuantity = 500 });
        var summoner = Make.Add<QuestPanelSummoner>(Make.Object("QuestPanelSummoner"), new { questPanelPrefab = MainMenuQuests.QuestPanel(), questClaimPrefab = MainMenuQuests.QuestClaim() });
        var questButton = StoreParts.Button("QuestButton", null, summoner.gameObject, "QuestButtonPressed");
        Make.Add<ColliderEnableListener>(questButton, new { colliderList = new Collider[] { Make.Add<BoxCollider>(questButton) } });
    }

    private static Diode Diode(string name, GameObject parent)
    {
        var go = Make.Object(name, parent);
        return Make.Add<Diode>(go, new { onSprite = Make.Object("On", go), offSprite = Make.Object("Off", go) });
    }
}
