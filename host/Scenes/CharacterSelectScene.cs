// The CharacterSelect scene: the row of heroes with the arrows that slide it, the selected hero's
// name, price, story and three upgrade bars (weapon power, bombs, weapon speed) with their upgrade
// buttons, the unlock button with its confirmation popup, the money-not-enough popup, the
// consumables, the wallet, and the Play, Back and Store buttons with their transitions.
using Assets.Scripts.SoundEffects;
using Assets.Scripts.UI.CharacterSelect;
using SIS;
using UnityEngine;

/// <summary>
/// Builds the CharacterSelect scene from Make helpers, handing each component its fields through an
/// anonymous object. Objects are made in an order that lets later components take earlier ones as
/// fields: the veil's fade comes before the unlock and money popups that share it, and the
/// attributes system comes before the UnlockButton that points back at it.
/// </summary>
public static class CharacterSelectScene
{
    /// <summary>Hero, price, then maximum and starting level of bombs, weapon speed and weapon power.</summary>
    private static readonly object[][] Heroes =
    {
        new object[] { CharacterPotential.CharacterNameEnum.Alex, "Alex", 0, 4, 1, 4, 1, 4, 1 },
        new object[] { CharacterPotential.CharacterNameEnum.Dorvodor, "Dorvodor", 2500, 5, 1, 4, 2, 5, 1 },
        new object[] { CharacterPotential.CharacterNameEnum.Adam, "Adam", 5000, 4, 2, 5, 1, 5, 2 },
        new object[] { CharacterPotential.CharacterNameEnum.Alyssa, "Alyssa", 7500, 5, 1, 6, 2, 5, 1 },
        new object[] { CharacterPotential.CharacterNameEnum.QueenAmy, "Queen Amy", 10000, 6, 2, 5, 2, 6, 2 },
        new object[] { CharacterPotential.CharacterNameEnum.Antoni, "Antoni", 15000, 6, 2, 6, 2, 6, 2 },
        new object[] { CharacterPotential.CharacterNameEnum.PrincessDove, "Princess Dove", 20000, 6, 3, 6, 3, 6, 3 },
    };

    /// <summary>The price of the next upgrade at each level.</summary>
    public static readonly int[] UpgradePrices = { 250, 500, 1000, 2000, 4000, 8000 };

    /// <summary>
    /// Distance in x between neighbouring hero cells. The hero at index i sits at x = i * 5, so
    /// Princess Dove, the seventh, is at x = 30.
    /// </summary>
    public const float HeroSpacing = 5f;

    public static void Build()
    {
        Make.Add<DBManager>(Make.Object("DBManager"));
        StoreParts.Shop(null, null);
        Make.Add<CharacterSelectSoundEffects>(Make.Object("CharacterSelectSoundEffects"), new
        {
            buttonClick = Make.Clip("Click", 0.2f), swoosh = Make.Clip("Swoosh", 0.4f), purchase = Make.Clip("Purchase", 0.6f),
        });
        Make.Add<MainMenuSFXManager>(Make.Object("MainMenuSFXManager"), new { buttonClick = Make.Clip("Click", 0.2f) });
        Make.Add<UISoundEffectManager>(Make.Object("UISoundEffectManager"), new { buttonClick = Make.Clip("Click", 0.2f) });
        Make.Add<WalletDisplay>(Make.Object("Wallet"), new { coins = Make.Text("Coins", Make.Object("WalletCoins")) });

        // The veil behind the popups.
        var veil = Make.Object("Veil");
        // The veil's collider starts disabled, so Phone.Tap answers "does not answer a touch now"
        // for Veil until something enables it.
        Make.Add<BoxCollider>(veil).enabled = false;
        // The veil starts as fully transparent black (alpha 0). Its UIAlphaFade is the one fade
        // that both the UnlockButton and the money-not-enough popup are given.
        var veilSprite = Make.Add<tk2dSprite>(veil, new { color = new Color(0f, 0f, 0f, 0f) });
        var fade = Make.Add<UIAlphaFade>(veil, new { sprite = veilSprite });

        // Name, price and story of the selected hero.
        var info = Make.Object("HeroInfo");
        // The three texts are children of HeroInfo, so Show lists Name, Price and Story indented
        // under it.
        var nameAndPrice = Make.Add<CharactersNameAndPriceControl>(info, new
        {
            charactersNameTM = Make.Text("Name", info), characterPriceText = Make.Text("Price", info), characterIntroduceText = Make.Text("Story", info),
        });

        // Play, its transition to the run, and the other ways out.
        var transition = Make.Object("Transition", null, false);
        var loading = StoreParts.LoadingOverlay();
        var title = Make.Object("TitleScreen");
        // This one transition component is handed to every back button below, whichever scene it
        // leads to.
        var leave = Make.Add<SelectionCharacterTransItionComplete>(transition, new { LoadingOverlay = loading, TitleScreen = title });
        StoreParts.Transition(transition);
        GameObject on, off;
        // The on and off objects are the Play button's two looks, which PlayButtonControl receives
        // as enableButton and disabledButton.
        var play = StoreParts.TwoStateButton("Play", null, out on, out off);
        var playButton = Make.Add<PlayButtonControl>(play, new { enableButton = on, disabledButton = off });
        // A first play goes through the Tutorial scene, whose last page ends it and starts the run.
        BackButton(play, leave, GarnoLin.Infinity.Utilities.SystemState.Instance.IsFirstTimePlaying ? ScenesType.Scenes.Tutorial : ScenesType.Scenes.PLAY, false);
        // Back and Play pass false for returnCurrentScene, while Store and GoToStore pass true.
        BackButton(Make.Object("Back"), leave, ScenesType.Scenes.MainMenu, false);
        BackButton(Make.Object("Store"), leave, ScenesType.Scenes.STORE, true);

        // Unlocking a hero.
        var unlockUI = Make.Object("UnlockUI");
        var unlockPanel = Make.Object("UnlockPanel", unlockUI, false);
        var unlockControl = Make.Add<UnlockCharacterUIControl>(unlockUI, new
        {
            unlockCharacterUI = unlockPanel,
            unlockCharacterUIMessageText = Make.Text("UnlockMessage", unlockPanel),
            unlockCharacterUIPriceText = Make.Text("UnlockPrice", unlockPanel),
            unlockCharacterUISprite = Make.Add<tk2dSprite>(Make.Object("HeroPhoto", unlockPanel)),
        });
        // Unlock carries the UnlockButton and a collider. Confirm and Cancel are built with Unlock
        // as their target, with ConfirmPurchase and PurchaseCancel as their methods.
        var unlock = Make.Object("Unlock");
        Make.Add<BoxCollider>(unlock);
        StoreParts.Button("Confirm", unlockPanel, unlock, "ConfirmPurchase");
        StoreParts.Button("Cancel", unlockPanel, unlock, "PurchaseCancel");

        // The three upgrade bars.
        var bars = Make.Object("Upgrades");
        var attack = UpgradeBar("WeaponPower", bars, EquipmentTypes.VirtualEquipmentTypes.AttackDamage);
        var bombs = UpgradeBar("Bombs", bars, EquipmentTypes.VirtualEquipmentTypes.BombDamage);
        var speed = UpgradeBar("WeaponSpeed", bars, EquipmentTypes.VirtualEquipmentTypes.ShootSpeedPower);
        // The Bombs bar fills the playerHealthControl slot, which lines up with the table's
        // PlayerHealth levels being the bombs column.
        var attributes = Make.Add<CharacterAttributesControlSystem>(Make.Object("Attributes"), new
        {
            characterNameAndPriceControl = nameAndPrice, attackAttributeControl = attack, playerHealthControl = bombs, atkSpeedAttributeControl = speed,
        });
        var unlockButton = Make.Add<UnlockButton>(unlock, new
        {
            unlockCharactersUI = unlockControl, characterAttributesControl = attributes, playButton, uiAlphaFade = fade,
        });
        // Closes the loop between the two components: the attributes system gets the UnlockButton
        // only after that button has been made with the attributes system as a field.
        Make.Set(attributes, "unlockbutton", unlockButton);

        // The heroes.
        var row = Make.Object("Heroes");
        for (int i = 0; i < Heroes.Length; i++)
        {
            // For Alyssa the row reads: price 7500, PlayerHealth max 5 and start 1, WeaponSpeed 6
            // and 2, AttackDamage 5 and 1.
            var h = Heroes[i];
            // The cell is named by the display name, space included (for example "Queen Amy"),
            // while the photo name comes from the enum (for example "QueenAmyPhoto").
            var cell = StoreParts.ColorCell(h[1].ToString(), row);
            cell.transform.localPosition = new Vector3(i * HeroSpacing, 0f, 0f);
            Make.Add<CharacterPotential>(cell.gameObject, new
            {
                CharacterName = new CharacterPotential.Name { NameKey = (CharacterPotential.CharacterNameEnum)h[0], FallbackName = (string)h[1] },
                CharacterPrice = (int)h[2],
                CharacterIntroduction = h[1] + " flies for the garden.",
                CharacterPhotoName = h[0] + "Photo",
                PlayerHealth = new CharacterPotential.Levels { MaxLevel = (int)h[3], InitialLevel = (int)h[4] },
                WeaponSpeed = new CharacterPotential.Levels { MaxLevel = (int)h[5], InitialLevel = (int)h[6] },
                AttackDamage = new CharacterPotential.Levels { MaxLevel = (int)h[7], InitialLevel = (int)h[8] },
            });
        }
        // The selection control sits on the row itself, which is why Next and Previous below
        // target the row with RightSlide and LeftSlide.
        Make.Add<CharacterSelectionControl>(row, new { speed = 20f, time = 0.24f, characterAttributesShowControl = attributes });
        StoreParts.Button("Next", null, row, "RightSlide");
        StoreParts.Button("Previous", null, row, "LeftSlide");

        // Not enough coins.
        var money = Make.Object("MoneyNotEnough");
        // The collider is on MoneyNotEnough, the Close button's target, and not on the panel that
        // is shown and hidden.
        Make.Add<BoxCollider>(money);
        var moneyPanel = Make.Object("MoneyNotEnoughPanel", money, false);
        Make.Text("MoneyNotEnoughMessage", moneyPanel, "Not enough coins!");
        Make.Add<MoneyNotEnoughUiControl>(money, new { moneyNotEnoughUI = moneyPanel, uiAlphaFade = fade });
        StoreParts.Button("Close", moneyPanel, money, "CancelToStorePress");
        // GoToStore is a child of the money panel and opens the store with returnCurrentScene
        // true, like the Store button.
        BackButton(Make.Object("GoToStore", moneyPanel), leave, ScenesType.Scenes.STORE, true);

        // Consumables bought with coins.
        var consumables = Make.Object("Consumables");
        foreach (var id in new[] { Assets.Utilities.StoreKeys.BugBomb, Assets.Utilities.StoreKeys.ExtraLife, Assets.Utilities.StoreKeys.AlienPortal })
        {
            // Each button is named "Buy " followed by the store key and is given that key as its
            // productId.
            var button = Make.Object("Buy " + id, consumables);
            Make.Add<BoxCollider>(button);
            Make.Add<ConsumablesButton>(button, new { IapType = IAPType.consumableVirtual, productId = id });
        }
        // The tutorial is built last. Its pages come from MainMenuScene.TutorialPage, which also
        // wires the "TutorialPage" name to ClickHidden.
        CharacterSelectTutorial.Build();
    }

    /// <summary>
    /// Only the target scene and the returnHere flag differ between callers. The transition
    /// component is the same one every time.
    /// </summary>
    private static void BackButton(GameObject go, SelectionCharacterTransItionComplete leave, ScenesType.Scenes scene, bool returnHere)
    {
        Make.Add<CharacterSceneBackButton>(go, new { selectionCharacterTransItionComplete = leave, willLoadScene = scene, returnCurrentScene = returnHere });
    }

    /// <summary>
    /// Builds one bar and returns its level-and-price control, which Build hands to the attributes
    /// system.
    /// </summary>
    private static EquipmentLevelCellAndPriceControl UpgradeBar(string name, GameObject parent, EquipmentTypes.VirtualEquipmentTypes type)
    {
        var bar = Make.Object(name, parent);
        // One level cell per upgrade price, six in all, named for example "Bombs level 1" to
        // "Bombs level 6". The same price array is given to the bar's control below.
        for (int i = 0; i < UpgradePrices.Length; i++) StoreParts.ColorCell(name + " level " + (i + 1), bar);
        GameObject on, off;
        var button = StoreParts.TwoStateButton("Upgrade " + name, bar, out on, out off);
        // The price text is a child of the upgrade button, next to its on and off looks.
        var state = Make.Add<ButtonStateControl>(button, new { enableButton = on, disabledButton = off, priceText = Make.Text("Price", button) });
        var control = Make.Add<EquipmentLevelCellAndPriceControl>(bar, new { upgradePrice = UpgradePrices, upgradeButtonControl = state });
        // There is no wiring entry for "Upgrade " plus the bar name, so a tap on it sends OnClick
        // to this button object.
        Make.Add<AttributeUpgradeButton>(button, new { equipmentLevelCellAndPriceControl = control, equipmentType = type });
        return control;
    }
}
