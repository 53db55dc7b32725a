// J11 character select, J12 store, J23 test-scene helpers; the rules they rest on: prices per
// level, maximum levels, refusal without funds, non-consumables bought once.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using GarnoLin.Infinity.Utilities;
using SIS;
using UnityEngine;
using Xunit;

public class StoreTests
{
    /// <summary>
    /// The tk2d text mesh is read when the object has one, and the UI Text otherwise; the object
    /// itself must exist.
    /// </summary>
    private static string Text(string name)
    {
        return GameObject.Find(name).GetComponent<tk2dTextMesh>()?.text ?? GameObject.Find(name).GetComponent<UnityEngine.UI.Text>().text;
    }

    /// <summary>
    /// GameObject.Find returns only active objects, so a deactivated object counts as not shown,
    /// the same as a missing one.
    /// </summary>
    private static bool Shown(string name) { return GameObject.Find(name) != null; }

    /// <summary>
    /// Port 0 lets the operating system pick a free loopback port, which is read back and released
    /// so the web listener can bind it.
    /// </summary>
    private static int FreePort()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    /// <summary>The store entered again after signing in to the game services.</summary>
    private static void EnterOnline(Phone phone)
    {
        UM_GameServiceManager.Instance.Connect();
        // Waiting for Latency plus half a second lets the connection finish before the store is
        // loaded again.
        phone.Wait(UM_GameServiceManager.Latency + 0.5f);
        phone.Load("Store");
        phone.Wait(0.5f);
    }

    /// <summary>The scene, entered again after a first play with this many coins in the bank.</summary>
    private static Phone Enter(string scene, double coins)
    {
        Support.NewPhone(scene);
        PlayerState.Instance.CoinsInBank = coins;
        // Both values are written before the restart, so the scene opens by reading them from
        // storage.
        SystemState.Instance.IsFirstTimePlaying = false;
        var phone = Support.Restart(scene);
        phone.Wait(0.5f);
        return phone;
    }

    [Fact]
    public void HeroIsBrowsedUnlockedUpgradedAndPlayed()
    {
        // Unlocking costs 2500 here: the balance drops from 10000 to 7500.
        var phone = Enter("CharacterSelect", 10000);
        Assert.Equal("Alex", CharacterState.Instance.SelectedCharacterKey);
        Support.Run(phone, "tap Next", "wait 0.5");
        Assert.Equal("Dorvodor", Text("Name"));
        Assert.True(CharacterState.Instance.CharacterLocked);
        Assert.False(Shown("Upgrade WeaponPower"));

        Support.Run(phone, "tap Unlock", "tap Confirm", "wait 0.5");
        Assert.False(CharacterState.Instance.CharacterLocked);
        Assert.Equal(7500, PlayerState.Instance.CoinsInBank);
        Assert.True(Shown("Enabled"));

        // Dorvodor starts at power 1, bombs 1, speed 2: the next levels cost 500, 500 and 1000.
        Support.Run(phone, "tap Upgrade WeaponPower", "tap Upgrade Bombs", "tap Upgrade WeaponSpeed", "tap Buy bug_bomb");
        // The levels move from 1, 1 and 2 to 2, 2 and 3. The bug bomb adds 300, so 7500 - 2300
        // leaves 5200.
        Assert.Equal(new[] { 2, 2, 3 }, new[] { CharacterState.Instance.WeaponPowerLevel, CharacterState.Instance.BombDamageLevel, CharacterState.Instance.WeaponSpeedLevel });
        Assert.Equal(7500 - 500 - 500 - 1000 - 300, PlayerState.Instance.CoinsInBank);
        Assert.True(DBManager.isPurchased("bug_bomb"));

        // The next run plays Dorvodor with his weapon power.
        Support.Run(phone, "tap Play", "wait 2");
        Assert.Equal("Game", phone.Scene);
        Assert.Equal(Assets.Scripts.Game.PlayerToken.Dorvodor, GarnoLin.Infinity.InGame.GameManager.Instance.CurrentPlayer);
        Assert.Equal(2, GarnoLin.Infinity.InGame.Player.PlayerController.Instance.CurrentUpgradeLevel);
    }

    [Fact]
    public void TooFewCoinsRefuseUnlockUpgradeAndConsumables()
    {
        var phone = Enter("CharacterSelect", 400);
        Assert.False(phone.Tap("Upgrade WeaponPower"));  // switched off for want of coins
        Assert.Equal(1, CharacterState.Instance.WeaponPowerLevel);
        // The refused unlock shows the shortage panel instead of the unlock panel, and the
        // extra_life tap takes nothing.
        Support.Run(phone, "tap Next", "wait 0.5", "tap Unlock");
        Assert.True(Shown("MoneyNotEnoughPanel"));
        Assert.False(Shown("UnlockPanel"));
        Assert.True(CharacterState.Instance.CharacterLocked);
        Support.Run(phone, "tap Buy extra_life");
        Assert.Equal(400, PlayerState.Instance.CoinsInBank);
        Assert.False(DBManager.isPurchased("extra_life"));
    }

    [Fact]
    public void AnUpgradeDisabledForWantOfCoinsIsEnabledAgainWhenItsPriceIsWithinReach()
    {
        var phone = Enter("CharacterSelect", 3000);
        // The button is looked up once, before the hero changes, and that same object is checked
        // after each change, so it must be updated in place.
        var speed = GameObject.Find("Upgrade WeaponSpeed");
        Support.Run(phone, "tap Next", "wait 0.5", "tap Unlock", "tap Confirm", "wait 0.5");
        // Dorvodor's weapon speed 2 costs 1000 of the 500 coins left; Alex's speed 1 costs 500.
        Assert.False(speed.GetComponent<BoxCollider>().enabled);
        Assert.True(speed.transform.Find("Disabled").gameObject.activeSelf);
        Support.Run(phone, "tap Previous", "wait 0.5");
        Assert.Equal("Alex", Text("Name"));
        Assert.True(speed.GetComponent<BoxCollider>().enabled);
        Assert.Equal(new[] { true, false }, new[] { speed.transform.Find("Enabled").gameObject.activeSelf, speed.transform.Find("Disabled").gameObject.activeSelf });
    }

    /// <summary>
    /// For levels 1 to 3 the button shows prices[level], and each tap takes exactly that amount.
    /// After the third tap the power is 4 and the button is gone, and setting 9 directly still
    /// gives 4.
    /// </summary>
    [Fact]
    public void UpgradesStopAtTheHerosMaximumWithThePricesOfEachLevel()
    {
        var phone = Enter("CharacterSelect", 100000);
        var prices = CharacterSelectScene.UpgradePrices;
        double coins = 100000;
        for (int level = 1; level < 4; level++)
        {
            Assert.Equal(prices[level].ToString(), GameObject.Find("Upgrade WeaponPower").GetComponentInChildren<tk2dTextMesh>().text);
            Support.Run(phone, "tap Upgrade WeaponPower");
            coins -= prices[level];
            Assert.Equal(coins, PlayerState.Instance.CoinsInBank);
        }
        Assert.Equal(4, CharacterState.Instance.WeaponPowerLevel);
        Assert.False(Shown("Upgrade WeaponPower"));
        CharacterState.Instance.WeaponPowerLevel = 9;
        Assert.Equal(4, CharacterState.Instance.WeaponPowerLevel);
    }

    [Fact]
    public void StoreSellsForCoinsRefusesUnpaidMoneyAndOpensTheShop()
    {
        // After 1.5 seconds the label shows the stored 1000. The bug bomb then takes 300, and both
        // the bank and FundsLabel show 700.
        var phone = Enter("Store", 1000);
        var output = new StringWriter();
        var console = Console.Out;
        Console.SetOut(output);
        try
        {
            Support.Run(phone, "wait 1.5");
            Assert.Equal("1000", Text("Coins"));
            Support.Run(phone, "tap Buy bug_bomb", "wait 2.5");
            Assert.Equal(700, PlayerState.Instance.CoinsInBank);
            Assert.Equal("700", Text("FundsLabel"));

            // Signing in from the store: the network test reaches a web site on this machine.
            Assert.False(Shown("Buy small_coin_pack"));
            string server = WWW.Server;
            var site = new HttpListener();
            WWW.Server = "http://localhost:" + FreePort() + "/";
            site.Prefixes.Add(WWW.Server);
            site.Start();
            // The catch also takes the exception GetContext throws once the listener is closed;
            // IsListening is then false and the loop ends.
            Task.Run(() => { while (site.IsListening) try { var r = site.GetContext().Response; r.OutputStream.Write(new byte[] { 111, 107 }, 0, 2); r.Close(); } catch (Exception) { } });
            try { Support.Run(phone, "tap Offline small_coin_pack", "wait 1", "tap Connect", "wait 4"); }
            finally { site.Close(); WWW.Server = server; }
            Assert.True(Shown("Connected"));
            // billingPays is left false here, so the purchase is asked for but never paid, and the
            // coins stay at 700.
            Support.Run(phone, "tap Buy small_coin_pack");
            Assert.Contains("[billing] purchase of small_coin_pack asked for", output.ToString());
            Assert.Equal("Purchase failed: the payment was not made.", Text("Message"));
            Assert.Equal(700, PlayerState.Instance.CoinsInBank);
            Support.Run(phone, "tap OK");
            Assert.False(Shown("MessageBox"));

            Support.Run(phone, "tap OnlineShop");
            Assert.Contains("[app] open URL http://shop.example/shop/", output.ToString());
        }
        finally { Console.SetOut(console); }
    }

    [Fact]
    public void WithoutEnoughCoinsNothingIsBoughtAndNonConsumablesSellOnce()
    {
        // 200 coins are too few for extra_life, which is refused with a message and takes nothing.
        var phone = Enter("Store", 200);
        Support.Run(phone, "tap Buy extra_life");
        Assert.Equal("Insufficient funds.", Text("Message"));
        Assert.Equal(200, PlayerState.Instance.CoinsInBank);

        EnterOnline(phone);
        // billingPays is static, so the finally resets it for later tests. Once paid,
        // eliminate_ads is recorded as bought and its button takes no further tap.
        IAPManager.billingPays = true;
        try
        {
            Support.Run(phone, "tap Buy eliminate_ads");
            Assert.True(DBManager.isPurchased("eliminate_ads"));
            Assert.False(Shown("MessageBox"));
            Assert.False(phone.Tap("Buy eliminate_ads"));
        }
        finally { IAPManager.billingPays = false; }
        Assert.True(Shown("Sold"));
        Assert.True(PlayerState.Instance.NoAds);
    }

    [Fact]
    public void BoughtConsumablesAreOwnedAndReachTheNextRun()
    {
        var phone = Enter("Store", 1000);
        // 1000 coins cover the bug bomb and the extra life, but the portal is refused, so the
        // owned counts read 1, 1 and 0.
        Support.Run(phone, "tap Buy bug_bomb", "tap Buy extra_life", "tap Buy alien_portal");
        Assert.Equal("Insufficient funds.", Text("Message"));
        Assert.Equal(new[] { "1", "1", "0" }, new[] { "bug_bomb", "extra_life", "alien_portal" }.Select(id => GameObject.Find(id).transform.Find("Owned").GetComponent<tk2dTextMesh>().text));
        Assert.Equal(0, PlayerState.Instance.Portals);

        // The owned bomb reaches the next run's BombCount, and after a death the use-life overlay
        // is shown.
        phone.Load("PLAY");
        phone.Wait(3f);
        Assert.Equal("1", Text("BombCount"));
        GarnoLin.Infinity.InGame.GameManager.Instance.PlayerDeath(GarnoLin.Infinity.InGame.Player.CauseOfDeath.Projectile);
        Support.Run(phone, "wait 1", "tap UseLifeOrBuyOnly", "wait 1");
        Assert.Contains("UseLifeOverlay", phone.Show());
    }

    [Fact]
    public void PacksGiveTheirCountAndACoinPackItsCoins()
    {
        var phone = Enter("Store", 1600);
        EnterOnline(phone);
        // With billingPays set, the portal pack leaves 5 portals and the bank moves from 1600 to
        // 1000 over the two purchases.
        IAPManager.billingPays = true;
        try { Support.Run(phone, "tap Buy alien_portal_pack", "tap Buy small_coin_pack"); }
        finally { IAPManager.billingPays = false; }
        Assert.Equal(5, PlayerState.Instance.Portals);
        Assert.Equal(1000, PlayerState.Instance.CoinsInBank);
    }

    [Fact]
    public void TestSceneSettersFireOnceAfterTheirDelayAndPollersShowTheirSubjects()
    {
        // Each setter fires once after its delay. At 0.8 seconds the first values show and the
        // state is Online. At 1.2 seconds the later values show with three of five cells lit, and
        // at 1.7 seconds the price reads $0.00.
        var phone = Support.NewPhone("Testing");
        Assert.True(Shown("Offline"));
        phone.Wait(0.8f);
        Assert.Equal(new[] { "0", "0", "$0.99" }, new[] { Text("Level"), Text("Price"), Text("IAPPriceShown") });
        Assert.True(Shown("Online"));
        phone.Wait(0.4f);
        Assert.Equal(new[] { "3", "5", "$2.99" }, new[] { Text("Level"), Text("Price"), Text("IAPPriceShown") });
        Assert.Equal(new[] { true, true, true, false, false }, Enumerable.Range(1, 5).Select(i => GameObject.Find("Cell " + i).transform.Find("On").gameObject.activeSelf));
        phone.Wait(0.5f);
        Assert.Equal("$0.00", Text("IAPPriceShown"));

        // LevelBar.Level is set directly before the taps, and the Level text then shows that 1.
        GameObject.Find("LevelBar").GetComponent<Assets.Scripts.UI.Widgets.LevelBar>().Level = 1;
        Support.Run(phone, "wait 1", "tap DiodeOn", "tap LevelUp", "tap SetPrice", "tap Spawn", "tap ProgressUp");
        Assert.Equal(new[] { "1", "ON", "2", "7", "51/100" }, new[] { Text("Level"), Text("State"), Text("IndicatorLevel"), Text("Price"), Text("ProgressShown") });
        Assert.Equal(1, GameObject.Find("SpawnedItems").transform.childCount);
        Support.Run(phone, "tap StartCounting", "wait 1");
        // The counter reads between 40 and 60 after one second and 100 after 2.1 seconds, so it
        // counts up over about two seconds; the range allows for frame timing.
        Assert.InRange(int.Parse(Text("CounterValue")), 40, 60);
        Support.Run(phone, "wait 1.1");
        Assert.Equal("100", Text("CounterValue"));
        // Two toggles return the indicator to Offline.
        Support.Run(phone, "tap OnlineToggle", "tap OnlineToggle");
        Assert.True(Shown("Offline"));

        // The summoner brings the quest panel of the faux quest manager's quest, 40 bugs of 100.
        Support.Run(phone, "tap QuestButton", "wait 1");
        Assert.Equal(new[] { "Kill 100 Bugs", "40 Bugs", "500" }, new[] { Text("Goal"), Text("Count"), Text("RewardCount") });
        Support.Run(phone, "tap CloseQuest", "wait 1");
        Assert.False(Shown("QuestPanel(Clone)"));

        // The debug coins fill the wallet, and the data folder keeps them.
        Support.Run(phone, "tap DebugCoins");
        // The restart into the store shows the 10000 debug coins were stored, not only held in
        // memory.
        Support.Restart("Store");
        Assert.Equal(10000, PlayerState.Instance.CoinsInBank);
    }

    [Fact]
    public void TheWalletCountsUpABoughtCoinPackWithinItsCountTime()
    {
        // Starting from 0 coins, after signing in and paying for a coin pack, the Coins label must
        // reach 1000 within 1.5 seconds.
        var phone = Enter("Store", 0);
        EnterOnline(phone);
        phone.Wait(1f);
        IAPManager.billingPays = true;
        try { Support.Run(phone, "tap Buy small_coin_pack"); }
        finally { IAPManager.billingPays = false; }
        phone.Wait(1.5f);
        Assert.Equal("1000", Text("Coins"));
    }
}
