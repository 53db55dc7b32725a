// The PLAY scene's part of death, continue, results and pause: the continue and results controller
// with the overlays it summons (the continue offer with its countdown, the use-life and buy-life
// dialogs, the error message, the results, the rating prompt and reward, the connection failure
// and the quest claim), the new high score controller, the pause controller with the pause and
// in-game settings overlays, the countdown shown when the run goes on and the quest manager the
// pause and results overlays read.
using System.Linq;
using AssemblyCSharp;
using Assets.Scripts.Game;
using Assets.Scripts.UI;
using Assets.Scripts.UI.Overlays;
using Assets.Scripts.UI.Quests;
using Assets.Scripts.UI.Widgets;
using GarnoLin.Infinity.InGame.Utilities;
using UnityEngine;

public static class PlayDeath
{
    public static void Build()
    {
        if (Object.FindObjectOfType<QuestManagerBase>() == null) MainMenuQuests.Build();

        var overlays = Make.Object("DeathOverlays");
        Make.Add<ContinueAndDeathOverlayController>(overlays, new
        {
            uiContainer = overlays,
            continueInfo = Info(ContinueOverlay()),
            useLifeOverlay = Info(Dialog<UseLifeOverlay>("UseLifeOverlay", OverlayType.UseLife, "Use one of your lives?")),
            buyLifeOverlay = Info(Dialog<BuyLifeOverlay>("BuyLifeOverlay", OverlayType.BuyLife, "Buy a life for 3000 coins?")),
            errorMessageOverlay = Info(ErrorMessage()),
            gameOverInfo = Info(Results()),
            rateUsOverlay = Info(Simple<RateUsOverlay>("RateUsOverlay", OverlayType.Rating, "Rating_OL", "Enjoying the game? Rate us!", "RateYes", "OnRateButtonPressed", "RateLater", "OnLaterButtonPressed")),
            connectionFailedOverlay = Info(Simple<InGameConnectFailedOverlay>("ConnectFailedOverlay", OverlayType.ConnectionFailed, "InGame_ConnectFailedOL", "No connection.", "ConnectFailedOk", "TransitionOut")),
            ratingRewardOverlay = Info(Simple<RatingRewardOverlay>("RatingRewardOverlay", OverlayType.Reward, "RatingReward_OL", "Thanks for rating!", "RatingRewardAccept", "OnAcceptPressed")),
            questRewardOverlay = Info(Simple<InGameQuestClaimOverlay>("QuestClaimOverlay", OverlayType.QuestClaim, "InGame_QuestOL", "Quest complete!", "QuestClaimOk", "TransitionOut")),
        });

        var highScore = Make.Prefab("NewHighScoreOverlay");
        Clips(highScore, "PlayerPrompt_OL_Entrance", "PlayerPrompt_OL_Exit");
        Make.Text("NewHighScoreText", highScore, "New High Score!");
        Make.Add<PlayerPromptOverlay>(highScore);
        Make.Add<NewHighScoreController>(overlays, new { uiContainer = overlays, newHighScoreOverlay = Info(highScore.GetComponent<OverlayBase>()) });

        Make.Add<PauseOverlayController>(overlays, new { uiContainer = overlays, pauseOverlay = Info(Pause()), settingsOverlay = Info(Settings()) });

        var countdown = Make.Object("ContinueCountdown", overlays);
        Make.Add<ContinueCountdown>(countdown, new { display = Make.Text("CountdownText", countdown) });
    }

    private static OverlayInformation Info(OverlayBase prefab) { return new OverlayInformation { OverlayPrefab = prefab }; }

    /// <summary>Blank clips of half a second on the overlay's Animation, advanced on real time while the game is paused.</summary>
    private static void Clips(GameObject go, params string[] names)
    {
        var anim = Make.Add<Animation>(go, new { playAutomatically = false });
        anim.clips = names.Select(n => new AnimationClip { name = n, length = 0.5f }).ToArray();
        Make.Add<RealtimeAnimationUpdate>(go);
    }

    /// <summary>A button of an overlay: its press sends method to the overlay's copy.</summary>
    private static Collider Button(GameObject parent, string name, string overlay, string method, string label = null)
    {
        var button = Make.Object(name, parent);
        if (label != null) Make.Add<tk2dTextMesh>(button, new { text = label });
        Scenes.Wiring[name] = overlay + "/" + method;
        return Make.Add<BoxCollider>(button);
    }

    private static void Colliders(GameObject go, OverlayType type, params Collider[] buttons)
    {
        Make.Add<ColliderEnableListener>(go, new { targetType = type, colliderList = buttons });
    }

    private static OverlayBase ContinueOverlay()
    {
        var go = Make.Prefab("ContinueOverlay");
        Clips(go, "ContOL_Entrance", "ContOL_Exit");
        Make.Text("ContinueTitle", go, "Continue?");
        var counter = Make.Add<LinearTimedCounter>(Make.Object("ContinueCountdown", go), new { display = Make.Text("ContinueCountdownValue", go) });
        var both = Make.Object("AdAndLifePanel", go);
        var life = Make.Object("LifeOnlyPanel", go);
        var ad = Make.Object("AdOnlyPanel", go);
        var buttons = new[]
        {
            Button(both, "UseLifeOrBuy", "ContinueOverlay", "OnContinuePressed", "Use or buy a life"),
            Button(both, "WatchAd", "ContinueOverlay", "OnAdvertisementPressed", "Watch an ad"),
            Button(life, "UseLifeOrBuyOnly", "ContinueOverlay", "OnContinuePressed", "Use or buy a life"),
            Button(ad, "WatchAdOnly", "ContinueOverlay", "OnAdvertisementPressed", "Watch an ad"),
            Button(go, "Skip", "ContinueOverlay", "OnSkipPressed", "No thanks"),
        };
        Colliders(go, OverlayType.Continue, buttons);
        var overlay = Make.Add<ContinueOverlay>(go, new { countdown = counter, advertisementAndLifePanel = both, lifeOnlyPanel = life, advertisementOnlyPanel = ad });
        Make.Add<TransitionOutOLOnCounterFinish>(go);
        Make.Add<ReturnOLOnTransitionOut>(go);
        return overlay;
    }

    private static OverlayBase Dialog<T>(string name, OverlayType type, string question) where T : ContinueDialogBase
    {
        var go = Make.Prefab(name);
        Clips(go, "GeneralSubOL_Horiz_Entrance", "GeneralSubOL_Horiz_Exit");
        Make.Text(name + "Question", go, question);
        Colliders(go, type, Button(go, name + "Yes", name, "OnConfirmPressed", "Yes"), Button(go, name + "No", name, "OnCancelPressed", "No"));
        var dialog = Make.Add<T>(go);
        Make.Add<ReturnOLOnTransitionOut>(go);
        return dialog;
    }

    private static OverlayBase ErrorMessage()
    {
        var go = Make.Prefab("ErrorMessageOverlay");
        Clips(go, "GeneralSubOL_Horiz_Entrance", "GeneralSubOL_Horiz_Exit");
        Colliders(go, OverlayType.ErrorMessage, Button(go, "ErrorOk", "ErrorMessageOverlay", "TransitionOut", "OK"));
        var overlay = Make.Add<ErrorMessageOverlay>(go, new { display = Make.Text("ErrorText", go) });
        Make.Add<ReturnOLOnTransitionOut>(go);
        return overlay;
    }

    /// <summary>An overlay of another area the results summon: its text, its buttons and its clips named prefix_Entrance and prefix_Exit.</summary>
    private static OverlayBase Simple<T>(string name, OverlayType type, string clips, string text, params string[] buttons) where T : OverlayBase
    {
        var go = Make.Prefab(name);
        Clips(go, clips + "_Entrance", clips + "_Exit");
        Make.Text(name + "Text", go, text);
        var colliders = new Collider[buttons.Length / 2];
        for (int i = 0; i < colliders.Length; i++) colliders[i] = Button(go, buttons[2 * i], name, buttons[2 * i + 1]);
        Colliders(go, type, colliders);
        var overlay = Make.Add<T>(go);
        if (go.GetComponent<RatingRewardOverlay>() != null) Make.Set(overlay, "coinCountDisplay", Make.Text("RewardCoins", go));
        Make.Add<ReturnOLOnTransitionOut>(go);
        return overlay;
    }

    /// <summary>The four counters of a scoreboard: score, coins, bugs and distance. They finish together without a word.</summary>
    private static object Counters(GameObject go)
    {
        LinearTimedCounter Counter(string name)
        {
            var row = Make.Object(name, go);
            Make.Text(name + "Label", row, name);
            return Make.Add<LinearTimedCounter>(row, new { display = Make.Text(name + "Value", row, "0"), publishWhenFinished = false });
        }
        return new { scoreCounter = Counter("Score"), coinsCounter = Counter("Coins"), bugCounter = Counter("Bugs"), distanceCounter = Counter("Distance") };
    }

    private static void SetAll(Component c, object fields)
    {
        foreach (var p in fields.GetType().GetProperties()) Make.Set(c, p.Name, p.GetValue(fields));
    }

    private static OverlayBase Results()
    {
        var go = Make.Prefab("ResultsOverlay");
        Clips(go, "ResultsEntrance", "ResultsExit");
        Make.Text("ResultsTitle", go, "Game Over");
        var counters = Counters(go);
        Colliders(go, OverlayType.GameOver,
            Button(go, "Retry", "ResultsOverlay", "OnRestartButtonPressed", "Retry"),
            Button(go, "Quit", "ResultsOverlay", "OnQuitButtonPressed", "Menu"),
            Button(go, "Share", "ResultsOverlay", "OnShareButtonPressed", "Share"));
        var results = Make.Add<ResultsOverlay>(go, new { showRatingInEditor = false });
        SetAll(results, counters);
        Make.Add<ReturnOLOnTransitionOut>(go);
        return results;
    }

    private static OverlayBase Pause()
    {
        var go = Make.Prefab("PauseOverlay");
        Clips(go, "Entrance", "Exit", "PauseMenuSettingsReturn", "PauseMenuSettingsExit");
        Make.Text("PauseTitle", go, "Paused");
        var counters = Counters(go);
        var quest = Make.Object("QuestProgress", go);
        var bar = Make.Add<QuestProgressBar>(quest, new { bar = Make.Add<tk2dSprite>(Make.Object("QuestBar", quest)), currentCountDisplay = Make.Text("QuestCount", quest) });
        Colliders(go, OverlayType.Pause,
            Button(go, "Resume", "PauseOverlay", "OnContinueButtonPressed", "Resume"),
            Button(go, "Restart", "PauseOverlay", "OnRestartButtonPressed", "Restart"),
            Button(go, "Home", "PauseOverlay", "OnQuitButtonPressed", "Home"));
        var pause = Make.Add<PauseOverlay>(go, new { questProgress = bar });
        SetAll(pause, counters);
        Make.Add<ReturnOLOnTransitionOut>(go);
        return pause;
    }

    private static OverlayBase Settings()
    {
        var go = Make.Prefab("InGameSettingsOverlay");
        Clips(go, "SettingsMenuEntrance", "SettingsMenuExit");
        Make.Text("SettingsTitle", go, "Settings");
        Button(go, "SettingsDone", "InGameSettingsOverlay", "OnExitClicked", "Done");
        var settings = Make.Add<InGameSettingsOverlay>(go);
        Make.Add<ReturnOLOnTransitionOut>(go);
        return settings;
    }
}
