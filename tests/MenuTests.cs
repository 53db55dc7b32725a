// J1 (the menu), J2, J20 (the tutorial), J21, J22 through the host's scenes, and the rules of the
// overlay framework they rest on.
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Assets.Scripts.UI;
using Assets.Scripts.UI.Overlays;
using Assets.Utilities.MessageBus;
using GarnoLin.Infinity.InGame;
using GarnoLin.Infinity.InGame.Player;
using GarnoLin.Infinity.InGame.Utilities;
using GarnoLin.Infinity.Utilities;
using GarnoLin.Infinity.Utilities.Controls;
using UnityEngine;
using Xunit;

public class MenuTests
{
    /// <summary>A first start at the main menu: the cutscene flies the menu in, the sign-in prompt is declined and the tutorial closed.</summary>
    private static Phone Menu(Phone phone = null)
    {
        // A phone can be passed in, so the same steps can run again on a restarted phone.
        phone = phone ?? Support.NewPhone("MainMenu");
        // The 11 s wait runs past the 10.8 s at which the cutscene's menu finishes coming in; only
        // then is the sign-in dialog expected.
        phone.Wait(11f);
        // Show returns a text dump of the screen, which the assertions search for names and
        // values.
        Assert.Contains("ConnectDialog", phone.Show());
        phone.Tap("No");
        phone.Wait(2f);
        Assert.Contains("Tap Play to pick your hero", phone.Show());
        phone.Tap("TutorialPage");
        phone.Wait(1f);
        Assert.DoesNotContain("TutorialPage", phone.Show());
        return phone;
    }

    [Fact]
    public void MenuAssemblesAndItsButtonsLeadOn()
    {
        var phone = Menu();
        Assert.Contains("HighScoreValue: \"0\"", phone.Show());
        phone.Tap("Quest");
        // A second tap on Quest, made at once, is refused, so the quest panel is not opened twice.
        Assert.False(phone.Tap("Quest"));
        phone.Wait(1f);
        Assert.Single(Regex.Matches(phone.Show(), "QuestPanel"));
        // While the quest panel is open, Play and SettingsButton refuse taps.
        Assert.False(phone.Tap("Play"));
        Assert.False(phone.Tap("SettingsButton"));
        phone.Tap("CloseQuest");
        phone.Wait(1f);
        Assert.DoesNotContain("QuestPanel", phone.Show());
        phone.Tap("Play");
        phone.Wait(2f);
        Assert.Equal("CharacterSelect", phone.Scene);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void FirstPlayShowsTheTutorialAfterTheSignInPromptIsDeclined()
    {
        Menu();
        Assert.False(SystemState.Instance.ChoseToLoginToGPG);
        Assert.True(SystemState.Instance.IsFirstTimePlaying);
    }

    [Fact]
    public void SettingsToggleAndAreKeptAfterARestart()
    {
        var phone = Menu();
        phone.Tap("SettingsButton");
        phone.Wait(1f);
        Assert.Contains("MusicOn [on]", phone.Show());
        phone.Tap("MusicOff");
        // Turning music off mutes the title music, which keeps playing.
        Assert.Contains("AudioHelper [plays TitleMusic] [muted]", phone.Show());
        phone.Tap("EffectsOff");
        phone.Tap("TiltControl");
        phone.Tap("CloudSaveOff");
        Assert.True(AudioHelper.Instance.IsMusicMuted());
        Assert.True(AudioHelper.Instance.IsSfxMuted());
        phone.Tap("Exit");
        phone.Wait(1f);
        Assert.DoesNotContain("SettingsPanel", phone.Show());

        // The restarted phone keeps the saved settings. IsFirstTimePlaying is still true, so Menu
        // again meets the sign-in dialog and the tutorial.
        phone = Menu(Support.Restart("MainMenu"));
        Assert.True(AudioHelper.Instance.IsMusicMuted());
        // TiltControl stores the gyroscopic control type.
        Assert.Equal(InputType.GYROSCOPIC, SystemState.Instance.SelectedControlType);
        phone.Tap("SettingsButton");
        phone.Wait(1f);
        var screen = phone.Show();
        Assert.Contains("MusicOff [on]", screen);
        Assert.Contains("EffectsOff [on]", screen);
        Assert.Contains("TiltControl [on]", screen);
        Assert.Contains("CloudSaveOff [on]", screen);
        Assert.False(SystemState.Instance.IsCloudSaveEnabled);
        phone.Tap("MusicOn");
        // Turning music back on removes the muted mark and updates both the audio helper and the
        // stored setting.
        Assert.DoesNotContain("[muted]", phone.Show());
        Assert.False(AudioHelper.Instance.IsMusicMuted());
        Assert.True(SystemState.Instance.IsMusicEnabled);
    }

    [Fact]
    public void CreditsRunFromTheSettingsAndReturnToTheMenu()
    {
        var phone = Menu();
        phone.Tap("SettingsButton");
        phone.Wait(1f);
        phone.Tap("Credits");
        phone.Wait(2f);
        Assert.Equal("Credits", phone.Scene);
        // Waiting the full RollLength takes the phone back to MainMenu.
        phone.Wait(CreditsScene.RollLength);
        Assert.Equal("MainMenu", phone.Scene);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void FirstPlayGoesThroughTheTutorialBookAndLaterPlaysStraightToTheRun()
    {
        var phone = Support.NewPhone("CharacterSelect");
        // On a first play, Play in character select leads to the Tutorial scene and not to the
        // game.
        Support.Run(phone, "wait 1", "tap Play", "wait 2");
        Assert.Equal("Tutorial", phone.Scene);
        for (int page = 1; page <= TutorialScene.Pages.Length; page++)
        {
            // Each page shows its counter as "n/N " (for example "1/4 " with four pages), and a
            // tap followed by 1.2 s moves to the next page.
            Assert.Contains(page + "/" + TutorialScene.Pages.Length + " ", phone.Show());
            Support.Run(phone, "tap TutorialPage", "wait 1.2");
        }
        Assert.DoesNotContain("TutorialPage", phone.Show());
        // Finishing the last page clears IsFirstTimePlaying; 1.5 s later the Game scene is
        // running.
        Assert.False(SystemState.Instance.IsFirstTimePlaying);
        phone.Wait(1.5f);
        Assert.Equal("Game", phone.Scene);

        phone = Support.Restart("MainMenu");
        // After the restart it is no longer a first play, so neither the sign-in dialog nor the
        // tutorial appears.
        phone.Wait(13f);
        Assert.DoesNotContain("ConnectDialog", phone.Show());
        Assert.DoesNotContain("TutorialPage", phone.Show());
        // Two Play taps now lead straight to Game: the menu's Play, then character select's Play.
        Support.Run(phone, "tap Play", "wait 2", "tap Play", "wait 2");
        Assert.Equal("Game", phone.Scene);
    }

    [Fact]
    public void PooledOverlayGoesBackToItsPoolAfterTransitionOut()
    {
        var phone = Support.NewPhone("Credits");
        new GameObject("CachedGameObjects").AddComponent<TutorialOverlaySoundEffects>();
        // The prefab sits under an inactive Prefabs object, so it is never active itself.
        var prefab = Make.Object("Prompt", Make.Object("Prefabs", null, false));
        // The exit clip lasts 0.5 s, so the 1 s wait below covers the whole transition out.
        prefab.AddComponent<Animation>().AddClip(new AnimationClip { length = 0.5f }, "PlayerPrompt_OL_Exit");
        var overlay = prefab.AddComponent<PlayerPromptOverlay>();
        prefab.AddComponent<ReturnOLOnTransitionOut>();
        GameObjectManager.Instance.Register(prefab, 2, 1);
        var container = new GameObject("Container");
        var info = new OverlayInformation { OverlayPrefab = overlay, Location = new Vector3(1, 2, 3) };

        var first = PooledChoreographer.GetOverlay(info, container);
        Assert.Same(container.transform, first.transform.parent);
        Assert.Equal(new Vector3(1, 2, 3), first.transform.localPosition);
        phone.Wait(0.1f);
        first.GetComponent<OverlayBase>().TransitionOut();
        Assert.True(first.GetComponent<OverlayBase>().IsTransitioning);
        first.GetComponent<OverlayBase>().TransitionOut(); // ignored while transitioning
        phone.Wait(1f);
        Assert.False(first.activeSelf);
        // The overlay was deactivated on leaving, and the next request hands back that same
        // instance.
        Assert.Same(first, PooledChoreographer.GetOverlay(info, container));
    }

    [Fact]
    public void CharacterSelectTutorialShowsItsPagesOnAFirstPlayOnly()
    {
        var phone = Support.NewPhone("CharacterSelect");
        phone.Wait(1f);
        foreach (var page in CharacterSelectTutorial.Pages)
        {
            Assert.Contains(page, phone.Show());
            phone.Tap("TutorialPage");
            phone.Wait(1.2f);
        }
        Assert.DoesNotContain("TutorialPage", phone.Show());
        // After the last page the tutorial's background is switched off, not just the page.
        Assert.False(GameObject.Find("CharacterTutorial").transform.Find("TutorialBackground").gameObject.activeSelf);

        // Clearing the first-play flag before the restart stops character select from showing the
        // tutorial.
        SystemState.Instance.IsFirstTimePlaying = false;
        phone = Support.Restart("CharacterSelect");
        phone.Wait(1f);
        Assert.DoesNotContain("TutorialPage", phone.Show());
    }

    [Fact]
    public void CollidersFollowMessagesForTheirOverlayAndUntargetedOnes()
    {
        var phone = Support.NewPhone("Credits");
        var go = new GameObject("Panel");
        var collider = go.AddComponent<BoxCollider>();
        var listener = go.AddComponent<ColliderEnableListener>();
        // The listener reacts to messages aimed at Rating and, by default, to messages aimed at no
        // overlay.
        Make.Set(listener, "targetType", OverlayType.Rating);
        Make.Set(listener, "colliderList", new Collider[] { collider });
        phone.Wait(0.1f);

        // The untargeted message disables the collider; the message aimed at Pause is ignored; the
        // one aimed at Rating enables it again.
        MessageBus.Instance.PublishMessage(new ColliderEnableMessage(false));
        Assert.False(collider.enabled);
        MessageBus.Instance.PublishMessage(new ColliderEnableMessage(true, OverlayType.Pause));
        Assert.False(collider.enabled);
        MessageBus.Instance.PublishMessage(new ColliderEnableMessage(true, OverlayType.Rating));
        Assert.True(collider.enabled);
        // Once untargeted messages are refused, the untargeted disable leaves the collider
        // enabled.
        Make.Set(listener, "acceptUntargetedMessages", false);
        MessageBus.Instance.PublishMessage(new ColliderEnableMessage(false));
        Assert.True(collider.enabled);
    }

    /// <summary>
    /// Builds the overlay on an inactive object so its fields can be set first. It gives the
    /// overlay a collider listener over a child Button's BoxCollider, and a reward overlay also
    /// gets its coin text. Activation comes only after all that.
    /// </summary>
    private static T Overlay<T>(string name) where T : OverlayBase
    {
        var go = Make.Object(name, null, false);
        Make.Add<ColliderEnableListener>(go, new { colliderList = new Collider[] { Make.Add<BoxCollider>(Make.Object("Button", go)) } });
        var overlay = go.AddComponent<T>();
        if (overlay is RatingRewardOverlay) Make.Set(overlay, "coinCountDisplay", Make.Text("RewardText", go));
        go.SetActive(true);
        return overlay;
    }

    [Fact]
    public void RatePromptPutOffSetsAWaitOfThreeToFivePlays()
    {
        var phone = Support.NewPhone("Credits");
        new GameObject("Sounds").AddComponent<TutorialOverlaySoundEffects>();
        var seen = new HashSet<int>();
        for (int i = 0; i < 30; i++)
        {
            var prompt = Overlay<RateUsOverlay>("RateUs" + i);
            phone.Wait(0.1f);
            prompt.OnLaterButtonPressed();
            // Each Later press sets RatingPlaysCount again.
            seen.Add(SystemState.Instance.RatingPlaysCount);
        }
        // Between them, thirty presses must give each of 3, 4 and 5 and no other value, so the
        // wait is drawn anew on every press.
        Assert.Equal(new HashSet<int> { 3, 4, 5 }, seen);
        Assert.False(SystemState.Instance.UserHasRated);
    }

    [Fact]
    public void RatingRewardGivesItsCoinsOnceAndMarksTheGameRated()
    {
        var phone = Support.NewPhone("Credits");
        new GameObject("Sounds").AddComponent<TutorialOverlaySoundEffects>();
        Overlay<RateUsOverlay>("RateUs");
        var reward = Overlay<RatingRewardOverlay>("RatingReward");
        phone.Wait(0.1f);
        // The reward overlay shows its 4000-coin text before anything is pressed.
        Assert.Equal("Have 4000 coins as thanks!", reward.GetComponentInChildren<tk2dTextMesh>().text);
        var coins = PlayerState.Instance.CoinsInBank;
        reward.OnAcceptPressed();
        phone.Wait(1f);
        Assert.Equal(coins + 4000, PlayerState.Instance.CoinsInBank);
        Assert.True(SystemState.Instance.UserHasRated);
    }

    /// <summary>A player without lives who has never rated the game dies at their first game over; the web answers through site.</summary>
    private static Phone FirstGameOver(string site)
    {
        WWW.Server = site;
        var phone = Support.NewPhone("PLAY");
        PlayerState.Instance.ExtraLives = 0;
        phone.Wait(3f);
        GameManager.Instance.PlayerDeath(CauseOfDeath.Projectile);
        phone.Wait(2f);
        Assert.Contains("Enjoying the game? Rate us!", phone.Show());
        return phone;
    }

    [Fact]
    public void J22_RatingAtTheFirstGameOverOpensTheRatingPageAndGivesTheReward()
    {
        string server = WWW.Server;
        var site = new System.Net.HttpListener();
        // The probe binds port 0 so the system picks a free loopback port; it is stopped before
        // the HttpListener claims that port.
        var probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        probe.Start();
        site.Prefixes.Add("http://localhost:" + ((System.Net.IPEndPoint)probe.LocalEndpoint).Port + "/");
        probe.Stop();
        site.Start();
        // The background loop answers every request with the same two-byte body until the listener
        // closes. Exceptions are swallowed because GetContext throws once the listener is closed.
        System.Threading.Tasks.Task.Run(() => { while (site.IsListening) try { var r = site.GetContext().Response; r.OutputStream.Write(new byte[] { 111, 107 }, 0, 2); r.Close(); } catch (System.Exception) { } });
        var output = new System.IO.StringWriter();
        var console = System.Console.Out;
        // Console output is captured so the log line for opening the rating page can be checked.
        System.Console.SetOut(output);
        try
        {
            var phone = FirstGameOver(site.Prefixes.First());
            phone.Tap("RateYes");
            phone.Wait(1f);
            Assert.Contains("[rating] open app rating page market://", output.ToString());
            Assert.Contains("RewardCoins: \"Have 4000 coins as thanks!\"", phone.Show());
            var coins = PlayerState.Instance.CoinsInBank;
            phone.Tap("RatingRewardAccept");
            phone.Wait(2f);
            Assert.Equal(coins + 4000, PlayerState.Instance.CoinsInBank);
            Assert.True(SystemState.Instance.UserHasRated);
            Assert.DoesNotContain("RateUsOverlay", phone.Show());
        }
        finally { System.Console.SetOut(console); site.Close(); WWW.Server = server; }
    }

    /// <summary>The next run, after Retry, to its game over.</summary>
    private static string NextGameOver(ref Phone phone)
    {
        // Retry must succeed; after 3 s of play the death and a 2 s wait must bring up the
        // results, whose screen dump is returned.
        Assert.True(phone.Tap("Retry"));
        phone.Wait(3f);
        GameManager.Instance.PlayerDeath(CauseOfDeath.Projectile);
        phone.Wait(2f);
        Assert.Contains("ResultsOverlay", phone.Show());
        return phone.Show();
    }

    [Fact]
    public void RatePromptWaitsItsCountOfPlaysAfterAFailedRatingOrAPutOff()
    {
        string server = WWW.Server;
        try
        {
            // Nothing answers at this address, so pressing RateYes leads to the connect-failed
            // overlay.
            var phone = FirstGameOver("http://localhost:1/");
            phone.Tap("RateYes");
            phone.Wait(1f);
            Assert.Contains("ConnectFailedOverlay", phone.Show());
            phone.Tap("ConnectFailedOk");
            phone.Wait(2f);
            Assert.DoesNotContain("RateUsOverlay", phone.Show());
            // Acknowledging the failure sets a wait of 3 to 5 plays and does not count as a
            // rating.
            Assert.InRange(SystemState.Instance.RatingPlaysCount, 3, 5);
            Assert.False(SystemState.Instance.UserHasRated);
            int wait = SystemState.Instance.RatingPlaysCount;
            Assert.DoesNotContain("RateUsOverlay", NextGameOver(ref phone));
            Assert.Equal(wait - 1, SystemState.Instance.RatingPlaysCount);  // each play counts the wait down

            // With the count at 1, the next game over brings it to 0 with no prompt, and the one
            // after that shows the prompt.
            SystemState.Instance.RatingPlaysCount = 1;
            Assert.DoesNotContain("RateUsOverlay", NextGameOver(ref phone));
            Assert.Contains("RateUsOverlay", NextGameOver(ref phone));
            // While the prompt is open, Retry's collider is off. RateLater sets a new wait of 3 to
            // 5 and turns the collider back on.
            Assert.False(GameObject.Find("Retry").GetComponent<Collider>().enabled);
            phone.Tap("RateLater");
            phone.Wait(2f);
            Assert.DoesNotContain("RateUsOverlay", phone.Show());
            Assert.InRange(SystemState.Instance.RatingPlaysCount, 3, 5);
            Assert.True(GameObject.Find("Retry").GetComponent<Collider>().enabled);
        }
        finally { WWW.Server = server; }
    }

    [Fact]
    public void J22_TheRunsEndIsCapturedSharedFromTheResultsAndTheShownScreenshotCloses()
    {
        var phone = DeathTests.InRun(0, 0);
        GameManager.Instance.PlayerDeath(CauseOfDeath.Projectile);
        phone.Wait(2f);
        var output = new System.IO.StringWriter();
        var console = System.Console.Out;
        System.Console.SetOut(output);
        try
        {
            // Share must open the screenshot panel with an image, and within 1 s the panel must
            // close.
            phone.Tap("Share");
            Assert.Contains("ScreenshotPanel", phone.Show());
            Assert.NotNull(Object.FindObjectOfType<ScreenshotDisplay>().Image);
            phone.Wait(1f);
        }
        finally { System.Console.SetOut(console); }
        var shot = System.IO.Directory.GetFiles(Application.persistentDataPath, "screen_64x96_*.png");
        Assert.Single(shot);
        Assert.Contains("[share] ", output.ToString());
        Assert.Contains("file://" + shot[0], output.ToString());
        Assert.DoesNotContain("ScreenshotPanel", phone.Show());
        Assert.True(phone.Tap("Retry"));
    }

    [Fact]
    public void ARotatingItemUnderATurnedParentTurnsSteadilyFromItsOwnAngle()
    {
        var phone = Support.NewPhone("Credits");
        var parent = new GameObject("Turned");
        // The parent is turned 90 degrees about z, which the item's local angle must not pick up.
        parent.transform.localEulerAngles = new Vector3(0f, 0f, 90f);
        var item = Make.Object("Spinner", parent);
        Make.Add<Assets.Scripts.UI.Widgets.RotatingItem>(item, new { speed = 90f });
        phone.Wait(0.5f);
        // 90 degrees a second for 0.5 s is a 45 degree turn from the item's own angle of 0; going
        // negative, that is 315, so the check allows 313 to 317.
        Assert.InRange(item.transform.localEulerAngles.z, 313f, 317f);
    }

    [Fact]
    public void TheTutorialBookShowsNoPageWhenItIsNotAFirstPlay()
    {
        var phone = Support.NewPhone("MainMenu");
        SystemState.Instance.IsFirstTimePlaying = false;
        // Tutorial is loaded with IsFirstTimePlaying already cleared, so it must show no page.
        phone.Load("Tutorial");
        phone.Wait(1f);
        Assert.DoesNotContain("TutorialPage", phone.Show());
    }

    [Fact]
    public void AnOverlayInASceneWithoutSoundEffectsStillComesInAndGoesOut()
    {
        // This scene has no sound effects object, and the overlay must still finish both
        // transitions.
        var phone = Support.NewPhone("Credits");
        var seen = new List<Message>();
        MessageBus.Instance.AddReceiver(Message.MessageType.SystemEvent, seen.Add);
        var go = new GameObject("Prompt");
        var anim = go.AddComponent<Animation>();
        // Both clips last 0.5 s, so each 1 s wait covers a whole transition; each done message
        // must arrive exactly once.
        anim.AddClip(new AnimationClip { length = 0.5f }, "PlayerPrompt_OL_Entrance");
        anim.AddClip(new AnimationClip { length = 0.5f }, "PlayerPrompt_OL_Exit");
        var overlay = go.AddComponent<PlayerPromptOverlay>();
        overlay.TransitionIn();
        phone.Wait(1f);
        overlay.TransitionOut();
        phone.Wait(1f);
        Assert.Single(seen.OfType<TransitionInDoneMessage>());
        Assert.Single(seen.OfType<TransitionOutDoneMessage>());
    }
}
