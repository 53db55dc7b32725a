// J16 cloud saves, J17 sign-in, leaderboards and the network test, J18 ads; the rules they rest on.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Assets.Scripts.CloudSave;
using Assets.Scripts.Online;
using Assets.Utilities.MessageBus;
using GarnoLin.Infinity.InGame;
using GarnoLin.Infinity.InGame.Player;
using GarnoLin.Infinity.Utilities;
using UnityEngine;
using Xunit;

public class OnlineTests
{
    /// <summary>
    /// Returns a live list that the bus fills with every SystemEvent message published after this
    /// call. Tests count or search it after acting. Nothing here removes the receiver.
    /// </summary>
    private static List<Message> Listen()
    {
        var seen = new List<Message>();
        MessageBus.Instance.AddReceiver(Message.MessageType.SystemEvent, m => seen.Add(m));
        return seen;
    }

    [Fact]
    public void J18_AdServicesStartAtLaunchAndAnAdShownWhenReadyFinishes()
    {
        var phone = Support.NewPhone();
        var seen = Listen();
        // Ads are not ready at the start. The 1.5 second wait lets launch-time setup finish, and
        // then both services report ready.
        Assert.False(AdvertisementServices.Instance.IsVungleAdReady);
        phone.Wait(1.5f);
        Assert.True(AdvertisementServices.Instance.IsVungleAdReady);
        Assert.True(AdvertisementServices.Instance.IsUnityAdReady);

        // Playing an ad publishes a play message at once, clears readiness and pauses the game by
        // setting timeScale to 0.
        AdvertisementServices.Instance.PlayVungleAd();
        Assert.Contains(seen, m => m is AdvertisementPlayMessage);
        Assert.False(AdvertisementServices.Instance.IsVungleAdReady);
        Assert.Equal(0f, UnityEngine.Time.timeScale);
        // After 3.1 seconds exactly one finished message has arrived and timeScale is back to 1,
        // but the ad is still not ready.
        phone.Wait(3.1f);
        Assert.Single(seen, m => m is AdvertisementFinishedMessage);
        Assert.Equal(1f, UnityEngine.Time.timeScale);
        Assert.False(AdvertisementServices.Instance.IsVungleAdReady);
        // Readiness only returns after about one more second.
        phone.Wait(1f);
        Assert.True(AdvertisementServices.Instance.IsVungleAdReady);
        Assert.Empty(UnityEngine.Engine.Errors);
    }

    [Fact]
    public void UnityAdFailsBeforeInitialisationAndIsNotReadyWhileShowing()
    {
        var phone = Support.NewPhone("MainMenu");
        var seen = Listen();
        // Before Initialize the Unity ad is not ready. Playing it still publishes a finished
        // message at once, with no wait, so a caller waiting for the ad's end still gets one.
        Assert.False(AdvertisementServices.Instance.IsUnityAdReady);
        AdvertisementServices.Instance.PlayUnityAd();
        Assert.Single(seen, m => m is AdvertisementFinishedMessage);

        // After Initialize the ad plays and is not ready while it shows. Its finish brings the
        // count of finished messages to 2, which includes the one from the failed attempt above.
        AdvertisementServices.Instance.Initialize();
        AdvertisementServices.Instance.PlayUnityAd();
        Assert.False(AdvertisementServices.Instance.IsUnityAdReady);
        phone.Wait(3.1f);
        Assert.Equal(2, seen.FindAll(m => m is AdvertisementFinishedMessage).Count);
        Assert.True(AdvertisementServices.Instance.IsUnityAdReady);
    }

    [Fact]
    public void TheAdCounterIsSeededOnceAndKeptInSystemStateAcrossStarts()
    {
        // A menu start alone does not create the AdCount preference; Initialize seeds it.
        Support.NewPhone("MainMenu");
        Assert.False(PlayerPrefs.HasKey("AdCount"));
        AdvertisementServices.Instance.Initialize();
        Assert.True(PlayerPrefs.HasKey("AdCount"));
        Assert.Equal(0, PlayerPrefs.GetInt("ActCount"));
        SystemState.Instance.AdCount = 2;

        // After the restart the counter still reads the 2 set through SystemState, so seeding it
        // on a later start did not reset it.
        Support.Restart().Wait(0.1f);
        Assert.Equal(2, SystemState.Instance.AdCount);
    }

    [Fact]
    public void J18_RunsInARowBringAnAdAtTheThresholdButNotWithAdsBoughtOff()
    {
        // Expected counter after each death: run 1 gives 1, run 2 gives 2, and run 3 reaches the
        // threshold, so an ad plays and the counter drops to 0. Run 4 starts from 2 with ads
        // bought off, so the counter rises to 3 and no second ad plays. From run 3 on, the
        // play-message count stays at 1.
        var phone = DeathTests.InRun(0, 0, true);
        var seen = Listen();
        for (int run = 1; run <= 4; run++)
        {
            // Run 4 puts the counter back at 2, one death short of the count that brought the ad
            // in run 3, and sets NoAds.
            if (run == 4) { PlayerState.Instance.NoAds = true; SystemState.Instance.AdCount = 2; }
            // Every run after the first starts from the death screen's Retry button.
            if (run > 1) phone.Tap("Retry");
            phone.Wait(3f);
            // The death is forced directly instead of happening through gameplay.
            GameManager.Instance.PlayerDeath(CauseOfDeath.Projectile);
            phone.Wait(2f);
            Assert.Equal(run >= 3 ? 1 : 0, seen.FindAll(m => m is AdvertisementPlayMessage).Count);
            Assert.Equal(new[] { 1, 2, 0, 3 }[run - 1], SystemState.Instance.AdCount);
            phone.Wait(2f);
        }
    }

    [Fact]
    public void CloudSaveRoundTripsAndRejectsMalformedSaves()
    {
        // The two characters cover both unlock states; only the first one carries upgrade levels.
        var data = new GlobalSaveData
        {
            Wallet = 1234.5,
            BombCount = 3,
            CharacterInfo = new[]
            {
                new CharacterSaveData { Name = "Alex", UnlockState = true, AttackPower = 2, BombLevel = 1, AttackSpeed = 4 },
                new CharacterSaveData { Name = "Adam", UnlockState = false },
            }
        };
        // Encoding and then parsing must give back the wallet, the bomb count and the character
        // list. Assert.Equal compares the list element by element.
        var back = CloudSaveParser.ParseGlobalSaveData(CloudSaveParser.EncodeGlobalSaveData(data));
        Assert.Equal(1234.5, back.Wallet);
        Assert.Equal(3, back.BombCount);
        Assert.Equal(data.CharacterInfo, back.CharacterInfo);
        // For a snapshot title such as agi_save_12, the save count is the trailing number, 12.
        Assert.Equal(12, CloudSaveParser.ParseSaveCount("agi_save_12"));

        // Each malformed input must throw a FormatException or a subclass of it: text with no
        // fields, a character entry cut to three fields, and a wallet that is not a number.
        Assert.ThrowsAny<FormatException>(() => CloudSaveParser.ParseGlobalSaveData("hello"));
        Assert.ThrowsAny<FormatException>(() => CloudSaveParser.ParseGlobalSaveData("10|2|Alex,true,1"));
        Assert.ThrowsAny<FormatException>(() => CloudSaveParser.ParseGlobalSaveData("ten|2|"));
    }

    /// <summary>A tiny web server on this machine that answers every request.</summary>
    private sealed class LocalSite : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        public readonly string Url;

        /// <summary>
        /// Starting a TcpListener on port 0 makes the OS choose a free loopback port. The probe is
        /// stopped again so that HttpListener can take that port for its prefix.
        /// </summary>
        public LocalSite()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Url = "http://localhost:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            listener.Prefixes.Add(Url);
            listener.Start();
            // The accept loop runs on a pool thread and answers every request with the default
            // status of 200 and the body "ok".
            Task.Run(() =>
            {
                while (listener.IsListening)
                {
                    try
                    {
                        // GetContext blocks until a request arrives. Once Dispose closes the
                        // listener, GetContext throws; the catch swallows that, and IsListening
                        // being false then ends the loop.
                        var context = listener.GetContext();
                        var body = System.Text.Encoding.UTF8.GetBytes("ok");
                        context.Response.OutputStream.Write(body, 0, body.Length);
                        context.Response.Close();
                    }
                    catch (Exception) { }
                }
            });
        }

        public void Dispose() { listener.Close(); }
    }

    /// <summary>
    /// Taps the connect button and waits two seconds for sign-in. It fails the calling test if the
    /// connection is not up, and it returns the same phone so calls can be chained.
    /// </summary>
    private static Phone SignedIn(Phone phone)
    {
        phone.Tap("ConnectButton");
        phone.Wait(2f);
        Assert.True(PersistentGameServices.IsConnected);
        return phone;
    }

    [Fact]
    public void J17_TheRankButtonSubmitsEachBoardAndHeroAndTheBoardsServeThemBack()
    {
        var phone = Support.NewPhone("MainMenu");
        // Waits for the start-up prompt and declines it with No, so sign-in comes only from the
        // connect button.
        Support.Run(phone, "wait 11", "tap No", "wait 2");
        SignedIn(phone);
        // These local records are what the Rank button submits. Each one must come back from its
        // own board, with AlexHighScore on the Hero Alpha board.
        PlayerState.Instance.HighestScore = 5000;
        PlayerState.Instance.AlexHighScore = 1234;
        PlayerState.Instance.MostBugsKilled = 42;
        phone.Tap("Rank");
        phone.Wait(1f);

        var served = new Dictionary<string, long>();
        // Each loaded board stores the player's all-time global score under its board id. This
        // handler is never removed.
        UM_GameServiceManager.ActionScoresListLoaded += r => served[r.Leaderboard.id] = r.Leaderboard.GetCurrentPlayerScore(UM_TimeSpan.ALL_TIME, UM_CollectionType.GLOBAL).LongScore;
        foreach (var board in new[] { "High Scores", "High Scores - Hero Alpha", "Most Bugs Killed" })
            UM_GameServiceManager.Instance.LoadPlayerCenteredScores(board, 10, UM_TimeSpan.ALL_TIME, UM_CollectionType.GLOBAL);
        phone.Wait(1.5f);
        Assert.Equal(5000, served["High Scores"]);
        Assert.Equal(1234, served["High Scores - Hero Alpha"]);
        Assert.Equal(42, served["Most Bugs Killed"]);
    }

    /// <summary>Runs the body with the game's web requests going to a local site that answers them.</summary>
    private static void OnSite(Action body)
    {
        // Keeps the current server so the finally block can restore it even when body throws. The
        // restore runs before the site is disposed.
        string server = WWW.Server;
        using (var site = new LocalSite())
        {
            WWW.Server = site.Url;
            try { body(); }
            finally { WWW.Server = server; }
        }
    }

    /// <summary>A start at the main menu over this data folder, signed in through the prompt with a web site answering the network test.</summary>
    private static Phone SignedInThroughThePrompt(string data)
    {
        var phone = Support.NewPhone("MainMenu", data);
        // Accepts the start-up prompt with Yes and allows 4 seconds. In that time the network test
        // reaches the local site and sign-in completes.
        OnSite(() => Support.Run(phone, "wait 11", "tap Yes", "wait 4"));
        Assert.True(PersistentGameServices.IsConnected);
        return phone;
    }

    [Fact]
    public void J16_APurchaseIsSavedToTheCloudOnLeavingTheStoreAndANewStartLoadsIt()
    {
        var phone = SignedInThroughThePrompt(null);
        // The lock and power setters act on the selected character, as the later reselection of
        // Adam to read them back shows. That is why the key is switched back to Alex afterwards.
        PlayerState.Instance.CoinsInBank = 500;
        CharacterState.Instance.SelectedCharacterKey = "Adam";
        CharacterState.Instance.CharacterLocked = false;
        CharacterState.Instance.WeaponPowerLevel = 3;
        CharacterState.Instance.SelectedCharacterKey = "Alex";
        phone.Load("Store");
        // Buying one bug bomb and then leaving the store makes the first cloud save, so SaveCount
        // reaches 1.
        Support.Run(phone, "wait 1", "tap Buy bug_bomb", "tap Back", "wait 1");
        Assert.Equal(1, SystemState.Instance.SaveCount);

        // A new phone: a fresh data folder that shares the saved games.
        string data = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(data);
        // Only the GameServices folder is linked from the first start's data folder. The second
        // start therefore sees the saved games but none of the local state.
        Directory.CreateSymbolicLink(Path.Combine(data, "GameServices"), Path.Combine(Application.persistentDataPath, "GameServices"));
        phone = SignedInThroughThePrompt(data);
        // Every value read here has to come from the cloud save: 200 coins, which implies the bomb
        // cost 300 of the 500, one bomb, Alex selected, and Adam unlocked at power 3.
        Assert.True(PersistentGameServices.Instance.SaveGameLoaded);
        Assert.Equal(200, PlayerState.Instance.CoinsInBank);
        Assert.Equal(1, CharacterState.Instance.BombCount);
        Assert.Equal("Alex", CharacterState.Instance.SelectedCharacterKey);
        CharacterState.Instance.SelectedCharacterKey = "Adam";
        Assert.False(CharacterState.Instance.CharacterLocked);
        Assert.Equal(3, CharacterState.Instance.WeaponPowerLevel);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheLatestSaveIsLoadedAndAnInvalidOneDeletedOnTheWay()
    {
        var phone = SignedIn(Support.NewPhone("MainMenu"));
        var cloud = GooglePlaySavedGamesManager.Instance;
        // Three snapshots with rising final arguments. The newest one, save 7, does not parse.
        cloud.CreateNewSnapshot("agi_save_0", "", null, "100|1|", 10);
        cloud.CreateNewSnapshot("agi_save_4", "", null, "300|2|", 30);
        cloud.CreateNewSnapshot("agi_save_7", "", null, "not a save", 50);
        phone.Wait(1f);

        // Save 7 fails to parse and is removed, so save 4 is loaded. That gives 300 coins and a
        // SaveCount of 5, one past the number in its title.
        PersistentGameServices.Instance.LoadGameSaves();
        phone.Wait(3f);
        Assert.Equal(300, PlayerState.Instance.CoinsInBank);
        Assert.Equal(5, SystemState.Instance.SaveCount);
        Assert.Equal(new[] { "agi_save_0", "agi_save_4" }, cloud.AvailableGameSaves.ConvertAll(m => m.Title));
    }

    [Fact]
    public void ASaveConflictKeepsTheNewerValidSnapshot()
    {
        var phone = SignedIn(Support.NewPhone("MainMenu"));
        var cloud = GooglePlaySavedGamesManager.Instance;
        string saved = null;
        // Records the string data of every snapshot that the save result event reports.
        GooglePlaySavedGamesManager.ActionGameSaveResult += r => saved = r.Snapshot.stringData;
        cloud.CreateNewSnapshot("agi_save_0", "", null, "100|1|", 1);
        phone.Wait(1f);

        PlayerState.Instance.CoinsInBank = 250;
        PersistentGameServices.Instance.SaveGame();
        phone.Wait(1f);
        Assert.StartsWith("250|", saved);

        // Adds a broken snapshot with a very large final argument. The next save still writes 260,
        // so an unparseable snapshot does not win the conflict however large that value is.
        cloud.CreateNewSnapshot("agi_save_1", "", null, "broken", 1000000);
        phone.Wait(1f);
        PlayerState.Instance.CoinsInBank = 260;
        PersistentGameServices.Instance.SaveGame();
        phone.Wait(1f);
        Assert.StartsWith("260|", saved);

        // With SaveCount reset to 1 and PlayTime to 0, the local state looks older than the stored
        // 260-coin save. The conflict therefore keeps the stored snapshot, and the reported data
        // stays at 260 even though 270 is held locally.
        SystemState.Instance.SaveCount = 1;
        SystemState.Instance.PlayTime = 0;
        PlayerState.Instance.CoinsInBank = 270;
        PersistentGameServices.Instance.SaveGame();
        phone.Wait(1f);
        Assert.StartsWith("260|", saved);
    }

    [Fact]
    public void LoadedScoresRaiseLowerLocalRecordsAndLowerOnesAreReplacedByTheLocalRecord()
    {
        var phone = SignedIn(Support.NewPhone("MainMenu"));
        var services = UM_GameServiceManager.Instance;
        var seen = Listen();
        // The boards hold 9000 overall, 5 coins and 700 for Amy. Locally the best score is 100 and
        // the coin record is 50.
        services.SubmitScore("High Scores", 9000);
        services.SubmitScore("Most Coins", 5);
        services.SubmitScore("High Scores - Queen Amy", 700);
        PlayerState.Instance.HighestScore = 100;
        PlayerState.Instance.MostCoinsCollected = 50;

        foreach (var board in new[] { "Most Coins", "High Scores - Queen Amy", "High Scores" })
            services.LoadPlayerCenteredScores(board, 10, UM_TimeSpan.ALL_TIME, UM_CollectionType.GLOBAL);
        phone.Wait(1.5f);
        // Higher remote values raise the local records to 9000 and 700, and raising the score
        // publishes an UpdateScoreMessage. The lower remote coin value leaves the local 50 in
        // place.
        Assert.Equal(9000, PlayerState.Instance.HighestScore);
        Assert.Contains(seen, m => m is UpdateScoreMessage);
        Assert.Equal(700, PlayerState.Instance.AmyHighScore);
        Assert.Equal(50, PlayerState.Instance.MostCoinsCollected);

        // Reloading the coin board shows 50, so the higher local record was submitted and replaced
        // the remote 5.
        long coins = 0;
        UM_GameServiceManager.ActionScoresListLoaded += r => coins = r.Leaderboard.GetCurrentPlayerScore(UM_TimeSpan.ALL_TIME, UM_CollectionType.GLOBAL).LongScore;
        services.LoadPlayerCenteredScores("Most Coins", 10, UM_TimeSpan.ALL_TIME, UM_CollectionType.GLOBAL);
        phone.Wait(1.5f);
        Assert.Equal(50, coins);
    }

    [Fact]
    public void TheNetworkTestSucceedsWhenTheSiteAnswersAndFailsWhenNothingDoes()
    {
        var phone = Support.NewPhone("MainMenu");
        var seen = Listen();
        string server = WWW.Server;
        try
        {
            using (var site = new LocalSite())
            {
                WWW.Server = site.Url;
                PersistentGameServices.Instance.TestNetwork();
                // Polls in half-second steps, at most 10 of them (5 seconds), until the result
                // message appears.
                for (int i = 0; i < 10 && !seen.Exists(m => m is ConnectionTestResultMessage); i++) phone.Wait(0.5f);
                Assert.True(PersistentGameServices.Instance.ConnectionTestResult);
                Assert.Contains(seen, m => m is ConnectionTestResultMessage && ((ConnectionTestResultMessage)m).IsOnline);
            }
            seen.Clear();
            // Nothing is expected to listen on port 1 of localhost, so every attempt fails.
            WWW.Server = "http://localhost:1/";
            PersistentGameServices.Instance.TestNetwork();
            // Allows up to 10 seconds. A failing test must publish five attempt messages and then
            // exactly one final result.
            for (int i = 0; i < 20 && !seen.Exists(m => m is ConnectionTestResultMessage); i++) phone.Wait(0.5f);
            Assert.False(PersistentGameServices.Instance.ConnectionTestResult);
            Assert.Equal(5, seen.FindAll(m => m is ConnectionAttemptResultMessage).Count);
            Assert.Single(seen, m => m is ConnectionTestResultMessage);
        }
        finally { WWW.Server = server; }
    }

    [Fact]
    public void AFailedNetworkTestEndsInCouldNotConnectOnTheMenuAndInTheStore()
    {
        var phone = Support.NewPhone("MainMenu");
        string server = WWW.Server;
        WWW.Server = "http://localhost:1/";
        try
        {
            // With nothing answering, accepting the prompt ends in the "Could not connect." text
            // 2.5 seconds later. Two seconds after that, no Connect overlay clone is left.
            Support.Run(phone, "wait 11", "tap Yes", "wait 2.5");
            Assert.Contains("Could not connect.", phone.Show());
            phone.Wait(2f);
            Assert.DoesNotMatch(@"Connect\w*\(Clone\)", phone.Show());

            phone.Load("Store");
            // The store's connect path, reached through the offline coin pack, must show
            // NotConnected and then leave the Overlays container empty.
            Support.Run(phone, "wait 1", "tap Offline small_coin_pack", "wait 1", "tap Connect", "wait 2.5");
            Assert.NotNull(GameObject.Find("NotConnected"));
            phone.Wait(2f);
            Assert.Equal(0, GameObject.Find("Overlays").transform.childCount);
        }
        finally { WWW.Server = server; }
    }

    [Fact]
    public void AConnectCancelledWhileItsOverlayComesInStartsNoTestAndEndsInCouldNotConnect()
    {
        var phone = Support.NewPhone("MainMenu");
        var seen = Listen();
        OnSite(() =>
        {
            // Cancels 0.6 seconds after Yes, while the connecting overlay is still coming in. Even
            // with a site answering, no network test result may follow and the phone must stay
            // signed out.
            Support.Run(phone, "wait 11", "tap Yes", "wait 0.6", "tap CancelConnecting", "wait 2.5");
            Assert.Contains("Could not connect.", phone.Show());
            phone.Wait(3f);
        });
        Assert.DoesNotContain(seen, m => m is ConnectionTestResultMessage);
        Assert.False(PersistentGameServices.IsConnected);
        Assert.DoesNotMatch(@"Connect\w*\(Clone\)", phone.Show());
    }

    [Fact]
    public void AStoreConnectCancelledWhileSigningInEndsInNotConnectedWithoutErrors()
    {
        var phone = Support.NewPhone("Store");
        OnSite(() =>
        {
            // 1.3 seconds after Connect the service manager is in the middle of sign-in, which is
            // the state the cancel has to handle.
            Support.Run(phone, "wait 1", "tap Offline small_coin_pack", "wait 1", "tap Connect", "wait 1.3");
            Assert.Equal(UM_ConnectionState.CONNECTING, UM_GameServiceManager.Instance.ConnectionSate);
            Support.Run(phone, "tap CancelConnecting", "wait 1");
            Assert.NotNull(GameObject.Find("NotConnected"));
            phone.Wait(2f);
        });
        Assert.Empty(Engine.Errors);
        Assert.Equal(0, GameObject.Find("Overlays").transform.childCount);
    }

    [Fact]
    public void ACloudSaveHoldsPrincessDove()
    {
        var phone = SignedIn(Support.NewPhone("MainMenu"));
        string saved = null;
        GooglePlaySavedGamesManager.ActionGameSaveResult += r => saved = r.Snapshot.stringData;
        // Unlocks and powers PrincessDove through the selected key and then reselects Alex. The
        // save therefore has to cover a character that is not selected.
        CharacterState.Instance.SelectedCharacterKey = "PrincessDove";
        CharacterState.Instance.CharacterLocked = false;
        CharacterState.Instance.WeaponPowerLevel = 4;
        CharacterState.Instance.SelectedCharacterKey = "Alex";
        PersistentGameServices.Instance.SaveGame();
        phone.Wait(1f);
        var dove = Array.Find(CloudSaveParser.ParseGlobalSaveData(saved).CharacterInfo, c => c.Name == "PrincessDove");
        Assert.True(dove.UnlockState);
        Assert.Equal(4, dove.AttackPower);
    }
}
