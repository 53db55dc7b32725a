// The Store scene (ScenesType STORE, loaded as "Store"): the wallet and the player's statistics,
// the draggable panel of items (consumables bought with coins, coin packs and premium items for
// real money), the shop's message box, the link to the outside shop and the way back.
using System.Collections.Generic;
using Assets.Scripts.SoundEffects;
using Assets.Scripts.UI;
using Assets.Scripts.UI.Overlays;
using Assets.Scripts.UI.Store;
using Assets.Scripts.UI.Tk2DMods;
using Assets.Scripts.UI.Widgets;
using Assets.Utilities;
using Lean;
using SIS;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Build puts the whole scene together: the message box and IAPManager, the bilingual phrase table,
/// the wallet and statistics, one panel entry per product, the sign-in overlays, and the transition
/// back.
/// </summary>
public static class StoreScene
{
    public static void Build()
    {
        Make.Add<DBManager>(Make.Object("DBManager"));
        var box = Make.Object("MessageBox", null, false);
        var boxText = Make.Add<Text>(Make.Object("Message", box));
        var messageBox = Make.Add<MessageBox>(box);
        // The OK button is made inside the box and targets the box itself with Close.
        StoreParts.Button("OK", box, box, "Close");
        // The IAPManager gets the message box and its text, so it has somewhere to show its
        // messages.
        StoreParts.Shop(box, boxText);
        Make.Add<StoreSoundEffects>(Make.Object("StoreSoundEffects"), new { buttonClick = Make.Clip("Click", 0.2f) });
        Make.Add<UISoundEffectManager>(Make.Object("UISoundEffectManager"), new { buttonClick = Make.Clip("Click", 0.2f) });

        // Builds two phrases per product, keyed by product id: the id gives the title, and id +
        // "_desc" gives the price line.
        var phrases = new Dictionary<string, Dictionary<string, string>>();
        foreach (var p in StoreParts.Products)
        {
            // GermanTitles has an entry for each of the twelve ids in Products, so this indexer
            // finds them all. A product added to Products without a German title throws
            // KeyNotFoundException here.
            phrases[p.id] = new Dictionary<string, string> { { "English", StoreParts.Title(p.id) }, { "German", StoreParts.GermanTitles[p.id] } };
            string price = "$" + StoreParts.RealPrice(p.id);
            // A coin item such as BugBomb (300) gets "300 coins" in English and "300 Münzen" in
            // German. A real-money item such as SmallCoinPack gets "$0.99" in both languages.
            phrases[p.id + "_desc"] = new Dictionary<string, string> { { "English", StoreParts.Description(p) }, { "German", p.virtualPrice > 0 ? p.virtualPrice + " Münzen" : price } };
        }
        Make.Phrases(phrases);
        Make.Add<SystemLanguageReader>(Make.Object("SystemLanguageReader"));

        // Wallet and statistics.
        var wallet = Make.Object("Wallet");
        Make.Add<WalletDisplay>(wallet, new { coins = Make.Text("Coins", wallet) });
        Make.Add<UpdateFunds>(Make.Object("Funds"), new { label = Make.Add<Text>(Make.Object("FundsLabel")), currency = StoreKeys.CurrencyName });
        var stats = Make.Object("Statistics");
        Make.Add<StoreData>(stats, new
        {
            score = Make.Text("Best score", stats), bugs = Make.Text("Bugs squished", stats), distance = Make.Text("Distance flown", stats),
            highestDistance = Make.Text("Farthest flight", stats), coins = Make.Text("Coins banked", stats),
        });

        // The panel of items.
        var panel = Make.Object("Items");
        // The panel gets its drag and boundary components before any item is parented to it.
        Make.Add<DraggablePanel>(panel);
        Make.Add<PanelBoundaries>(panel);
        foreach (var p in StoreParts.Products)
        {
            var item = StoreParts.Item(p, panel);
            // Only Virtual products have virtualPrice above 0. Real products keep the default 0,
            // so they take the else branch.
            if (p.virtualPrice > 0)
            {
                Make.Add<StoreVirtualItem>(item.gameObject, new
                {
                    icon = Make.Add<tk2dSprite>(Make.Object("Icon", item.gameObject)), inventoryDisplay = Make.Text("Owned", item.gameObject),
                });
                var buy = StoreParts.Button("Buy " + p.id, item.gameObject, item.gameObject, "Purchase");
                // The cast drops the fractional part, so a price of 300.0 shows as "300" and not
                // "300.0".
                Make.Add<PurchaseButton>(buy, new { priceDisplay = Make.Text("Price", buy, ((int)p.virtualPrice).ToString()) });
            }
            else
            {
                // A real-money item's button object holds two children: an online Buy button,
                // which carries the price text, and an offline object. IAPPurchaseButton receives
                // both.
                var button = Make.Object("PurchaseButton", item.gameObject);
                var online = StoreParts.Button("Buy " + p.id, button, item.gameObject, "Purchase", false);
                var offline = Make.Object("Offline " + p.id, button);
                var purchaseButton = Make.Add<IAPPurchaseButton>(button, new { onlineButton = online, offlineButton = offline, displayText = Make.Text("Price", online, "$" + StoreParts.RealPrice(p.id)) });
                Make.Add<StoreIAPItem>(item.gameObject, new
                {
                    purchaseButton, icon = Make.Add<tk2dSprite>(Make.Object("Icon", item.gameObject)), soldIcon = Make.Object("Sold", item.gameObject, false),
                });
                // A tap on the offline object sends AttemptGPGLogin to the item's own object.
                Make.Add<SendOnTap>(offline, new { target = item.gameObject, method = "AttemptGPGLogin" });
            }
        }

        // Signing in to the game services from the store.
        var templates = Make.Object("Templates", null, false);
        // The string arguments come in name and method pairs: Connect calls OnConnectClicked, and
        // NotNow calls OnCancelClicked.
        var ask = StoreParts.Overlay<StoreConnectToGPGOverlay>("ConnectOverlay", templates, "Connect", "OnConnectClicked", "NotNow", "OnCancelClicked");
        var connecting = StoreParts.Overlay<StoreAttemptingConnectionOverlay>("ConnectingOverlay", templates, "CancelConnecting", "CancelClicked");
        // The result overlay is built with no buttons. Its Connected and NotConnected objects are
        // made on the next line.
        var result = StoreParts.Overlay<StoreConnectionResultOverlay>("ConnectionResultOverlay", templates);
        Make.Add<StoreConnectionResultOverlay>(result.gameObject, new { successButton = Make.Object("Connected", result.gameObject), failureButton = Make.Object("NotConnected", result.gameObject) });
        // The three overlays live under the inactive Templates object, and each is passed as the
        // OverlayPrefab of its own OverlayInformation.
        Make.Add<StoreOnlineManager>(Make.Object("StoreOnlineManager"), new
        {
            connectionOverlayInfo = new OverlayInformation { OverlayPrefab = ask },
            connectingOverlayInfo = new OverlayInformation { OverlayPrefab = connecting },
            connectionResultInfo = new OverlayInformation { OverlayPrefab = result },
            uiContainer = Make.Object("Overlays"),
        });

        // The outside shop and the way back.
        Make.Add<MelviLorStoreButton>(Make.Object("OnlineShop"));
        // The key matches the name of the object made on the line above.
        Scenes.Wiring["OnlineShop"] = "OpenOnlineStore";
        var transition = Make.Object("Transition", null, false);
        // The transition object receives the loading overlay and a TitleScreen object, and the
        // same object is then handed to Transition and to the back button.
        Make.Add<StoreTransitionComplete>(transition, new { LoadingOverlay = StoreParts.LoadingOverlay(), TitleScreen = Make.Object("TitleScreen") });
        StoreParts.Transition(transition);
        Make.Add<StoreBackButton>(Make.Object("Back"), new { transitionImage = transition });
    }
}

public static partial class StoreParts
{
    /// <summary>An overlay prefab with its entrance and exit clips and its buttons (name, method pairs).</summary>
    public static T Overlay<T>(string name, GameObject parent, params string[] buttons) where T : OverlayBase
    {
        // The buttons array is read as name and method pairs, giving one BoxCollider per pair.
        // Four strings give two colliders and none gives an empty array. An odd count throws
        // IndexOutOfRangeException on the last buttons[i + 1].
        var go = Make.Object(name, parent);
        // playAutomatically is false, so neither clip plays until something asks for it.
        var anim = Make.Add<Animation>(go, new { playAutomatically = false });
        // Both clips last 0.5 seconds and are stored under fixed entrance and exit names.
        anim.AddClip(new AnimationClip { length = 0.5f }, "ConnectionGeneral_OL_Entrance");
        anim.AddClip(new AnimationClip { length = 0.5f }, "ConnectionGeneral_OL_Exit");
        var colliders = new Collider[buttons.Length / 2];
        for (int i = 0; i < buttons.Length; i += 2)
        {
            var button = Button(buttons[i], go, go, buttons[i + 1]);
            // colliders[i / 2] maps pair index i to slot 0, 1, and so on, in the order the pairs
            // were given.
            colliders[i / 2] = Make.Add<BoxCollider>(button);
        }
        Make.Add<ColliderEnableListener>(go, new { colliderList = colliders });
        // The overlay component of type T is added last, after the animation, buttons and collider
        // listener, and it is the value returned.
        return Make.Add<T>(go);
    }

    /// <summary>The products of the shop, by the ids of StoreKeys; virtual ones priced in coins.</summary>
    public static readonly IAPProduct[] Products =
    {
        Virtual(StoreKeys.BugBomb, 300), Virtual(StoreKeys.BugBombPack, 1200),
        Virtual(StoreKeys.ExtraLife, 500), Virtual(StoreKeys.ExtraLifePack, 2000),
        Virtual(StoreKeys.AlienPortal, 400), Virtual(StoreKeys.AlienPortalPack, 1600),
        Real(StoreKeys.SmallCoinPack, IAPType.consumable), Real(StoreKeys.MediumCoinPack, IAPType.consumable),
        Real(StoreKeys.LargeCoinPack, IAPType.consumable), Real(StoreKeys.HugeCoinPack, IAPType.consumable),
        Real(StoreKeys.NoAds, IAPType.nonConsumable), Real(StoreKeys.DoubleCoins, IAPType.nonConsumable),
    };

    /// <summary>
    /// Virtual products are typed consumableVirtual and priced in coins.
    /// </summary>
    private static IAPProduct Virtual(string id, double price) { return new IAPProduct { id = id, type = IAPType.consumableVirtual, virtualPrice = price }; }
    /// <summary>
    /// virtualPrice stays 0 here, and that is how Build and Description tell real-money products
    /// apart.
    /// </summary>
    private static IAPProduct Real(string id, IAPType type) { return new IAPProduct { id = id, type = type }; }

    /// <summary>
    /// Underscores become spaces, then each word is capitalized using invariant culture rules, so
    /// the result does not depend on the device's locale.
    /// </summary>
    public static string Title(string id) { return System.Globalization.CultureInfo.InvariantCulture.TextInfo.ToTitleCase(id.Replace('_', ' ')); }

    /// <summary>
    /// A coin price prints the double as it is, so 1200 gives "1200 coins". Otherwise the dollar
    /// price comes from RealPrice.
    /// </summary>
    public static string Description(IAPProduct p) { return p.virtualPrice > 0 ? p.virtualPrice + " coins" : "$" + RealPrice(p.id); }

    public static readonly Dictionary<string, string> GermanTitles = new Dictionary<string, string>
    {
        { StoreKeys.BugBomb, "Käferbombe" }, { StoreKeys.BugBombPack, "Käferbomben-Paket" }, { StoreKeys.ExtraLife, "Extraleben" },
        { StoreKeys.ExtraLifePack, "Extraleben-Paket" }, { StoreKeys.AlienPortal, "Alien-Portal" }, { StoreKeys.AlienPortalPack, "Alien-Portal-Paket" },
        { StoreKeys.SmallCoinPack, "Kleines Münzpaket" }, { StoreKeys.MediumCoinPack, "Mittleres Münzpaket" }, { StoreKeys.LargeCoinPack, "Großes Münzpaket" },
        { StoreKeys.HugeCoinPack, "Riesiges Münzpaket" }, { StoreKeys.NoAds, "Werbung entfernen" }, { StoreKeys.DoubleCoins, "Doppelte Münzen" },
    };

    public static string RealPrice(string id)
    {
        // Only the four coin packs have their own prices. Every other id, including NoAds and
        // DoubleCoins, falls through to 1.99.
        switch (id)
        {
            case StoreKeys.SmallCoinPack: return "0.99";
            case StoreKeys.MediumCoinPack: return "2.99";
            case StoreKeys.LargeCoinPack: return "4.99";
            case StoreKeys.HugeCoinPack: return "9.99";
            default: return "1.99";
        }
    }

    /// <summary>The scene's IAPManager with the products, showing refusals in the message window, and the IAPListener that hands purchases to the player.</summary>
    public static IAPManager Shop(GameObject messageWindow, Text messageText)
    {
        // The manager receives a new list filled from Products, not the static array itself.
        var products = new List<IAPProduct>(Products);
        var shop = Make.Object("IAPManager");
        // IAPListener and IAPManager share the one IAPManager object.
        Make.Add<IAPListener>(shop);
        return Make.Add<IAPManager>(shop, new { products, messageWindow, messageText });
    }

    /// <summary>A shop item: its IAPItem with name and description labels, holding the English ones and translated by Lean.</summary>
    public static IAPItem Item(IAPProduct p, GameObject parent)
    {
        var go = Make.Object(p.id, parent);
        // The title and description start out as the English texts. LeanLocalizedIAPItem, added
        // next, is what switches them to the current language.
        var item = Make.Add<IAPItem>(go, new
        {
            productId = p.id, p.type, title = Make.Add<Text>(Make.Object("Title", go), new { text = Title(p.id) }), description = Make.Add<Text>(Make.Object("Description", go), new { text = Description(p) }),
        });
        Make.Add<LeanLocalizedIAPItem>(go);
        return item;
    }
}
