// The PLAY scene's part of death, continue, results and pause: the continue and results controller
// with the overlays it summons (the continue offer with its countdown, the use-life and buy-life
// dialogs, the error message, the results, the rating prompt and reward, the connection failure
// and the quest claim), the new high score controller, the pause controller with the pause and
// in-game settings overlays, the quest manager the pause and results overlays read, and the back
// attack's warning signs, attackers and controller.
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
        // The quest manager is built only when no active QuestManagerBase exists yet, so that no
        // second manager is added beside one already present.
        if (Object.FindObjectOfType<QuestManagerBase>() == null) MainMenuQuests.Build();

        // A single root object carries all three controllers: continue and results, new high
        // score, and pause.
        var overlays = Make.Object("DeathOverlays");
        // Every overlay prefab is wrapped in an OverlayInformation by Info. In the Simple calls,
        // the strings after the text come in pairs of button name and overlay method.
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

        // The high score overlay is a plain prompt: its clips and text come first, then the
        // PlayerPromptOverlay component.
        var highScore = Make.Prefab("NewHighScoreOverlay");
        Clips(highScore, "PlayerPrompt_OL_Entrance", "PlayerPrompt_OL_Exit");
        Make.Text("NewHighScoreText", highScore, "New High Score!");
        Make.Add<PlayerPromptOverlay>(highScore);
        // GetComponent<OverlayBase> picks up the overlay component added just above on the prefab.
        Make.Add<NewHighScoreController>(overlays, new { uiContainer = overlays, newHighScoreOverlay = Info(highScore.GetComponent<OverlayBase>()) });

        Make.Add<PauseOverlayController>(overlays, new { uiContainer = overlays, pauseOverlay = Info(Pause()), settingsOverlay = Info(Settings()) });

        // The back attack is built last and is independent of the overlays.
        BackAttack();
    }

    /// <summary>
    /// The back attack: a warning sign on each side of the screen and, below the camera's view, a
    /// group of attackers on each side (mosquitoes, then fireflies and wasps from the later zones),
    /// sent by the controller once the run has gone far enough past its first zone.
    /// </summary>
    private static void BackAttack()
    {
        // The warning signs are parented to the object named UICamera.
        var ui = GameObject.Find("UICamera");
        foreach (var side in new[] { WarningSign.AttackDirection.Left, WarningSign.AttackDirection.Right })
        {
            // The object's name comes from the enum value, giving "LeftWarning" and
            // "RightWarning".
            var sign = Make.Object(side + "Warning", ui);
            var anim = Make.Add<Animation>(sign, new { playAutomatically = false });
            // Each sign has one 0.4 s clip named "WarningSign", which is not played automatically.
            anim.clips = new[] { new AnimationClip { name = "WarningSign", length = 0.4f } };
            Make.Add<WarningSign>(sign, new { direction = side, sprite = Make.Object(side + "WarningSprite", sign, false) });
        }

        // The library has 51 clips of four frames (sprite ids 0-3) at 10 fps, so each cycle lasts
        // 0.4 s. Clip 21 is named "splat" and plays once; every other clip is named "clip" plus
        // its index and loops.
        var library = new tk2dSpriteAnimation
        {
            clips = Enumerable.Range(0, 51).Select(i => new tk2dSpriteAnimationClip
            {
                name = i == 21 ? "splat" : "clip" + i, fps = 10f,
                frames = Enumerable.Range(0, 4).Select(f => new tk2dSpriteAnimationFrame { spriteId = f }).ToArray(),
                wrapMode = i == 21 ? tk2dSpriteAnimationClip.WrapMode.Once : tk2dSpriteAnimationClip.WrapMode.Loop,
            }).ToArray(),
        };
        // The prefab order is mosquito, firefly, wasp, and only the mosquito is built without a
        // gun.
        var prefabs = new[]
        {
            Attacker<BackAttackMosquitoEntity>("BackAttackMosquito", library, false),
            Attacker<BackAttackFireflyEntity>("BackAttackFirefly", library, true),
            Attacker<BackAttackWaspEntity>("BackAttackWasp", library, true),
        };

        // As a child of Main Camera, placed 14 below it and 10 ahead, the attackers start below
        // the view and move with the camera.
        var controller = Make.Object("BackAttack", GameObject.Find("Main Camera"));
        controller.transform.localPosition = new Vector3(0f, -14f, 10f);
        // Both sides get the same prefab array.
        var left = Make.Add<BackEnemyController>(Make.Object("LeftAttackers", controller), new { prefabs });
        var right = Make.Add<BackEnemyController>(Make.Object("RightAttackers", controller), new { prefabs });
        // These are values of the controller's private nested types, built by reflection in
        // Nested.
        var levers = Nested("AttackThresholdLevers", new { StartThreshold = 300f, MinimumThreshold = 100f, Decrementor = 25f, Variance = 50f });
        var distances = Nested("HorizontalSpawnDistance", new { Easy = 2f, Medium = 2.5f, Hard = 3f });
        Make.Add<BackAttackController>(controller, new { leftAttackers = left, rightAttackers = right, attackThresholdInfo = levers, horizontalDistances = distances });
    }

    /// <summary>A value of one of the controller's private serialized structs.</summary>
    private static object Nested(string type, object fields)
    {
        // GetNestedType with NonPublic finds the private nested type, and Activator gives a boxed
        // default value of it.
        var value = System.Activator.CreateInstance(typeof(BackAttackController).GetNestedType(type, System.Reflection.BindingFlags.NonPublic));
        // The value stays boxed as object, so each SetValue changes the instance that is returned.
        // Every property name must match a public instance field of the nested type, or GetField
        // returns null and SetValue throws.
        foreach (var p in fields.GetType().GetProperties()) value.GetType().GetField(p.Name).SetValue(value, p.GetValue(fields));
        return value;
    }

    /// <summary>An attacker prefab: enemy body, sound helper, flash, its sprite with the animation library, a gun if it shoots, and its points.</summary>
    private static GameObject Attacker<T>(string name, tk2dSpriteAnimation library, bool gun) where T : BackAttackEntityBase
    {
        var go = Make.Prefab(name);
        go.layer = LayerMask.NameToLayer("Enemy");
        // The attacker has a 0.8 by 0.8 trigger box and, below it, a kinematic body, so overlaps
        // are reported without physics moving it.
        Make.Add<BoxCollider2D>(go, new { isTrigger = true, size = new Vector2(0.8f, 0.8f) });
        Make.Add<Rigidbody2D>(go, new { isKinematic = true });
        var audio = Make.Add<AudioSource>(go, new { playOnAwake = false });
        // Clip names come from the prefab name, for example "BackAttackWaspEffect0" and
        // "BackAttackWaspEffect1" for the two effects.
        Make.Add<NPCSoundHelper>(go, new
        {
            NPCAudioSource = audio, AudioClips = new[] { Make.Clip(name + "Sound", 0.3f) }, DeathAudio = new[] { Make.Clip(name + "Death", 0.3f) },
            AudioEffects = Enumerable.Range(0, 2).Select(i => Make.Clip(name + "Effect" + i, 0.3f)).ToArray(),
            SmallShotAudio = new[] { Make.Clip(name + "Shot", 0.1f) }, HitAudioClip = Make.Clip(name + "Hit", 0.1f), BackGroundAudioSource = new[] { audio },
        });
        Make.Add<FlashOnHit>(go, new { HitFlashDuration = 0.2f, HitTintColor = Color.red, DefaultTint = Color.white });
        // The sprite and animator live on a child, and the entity is given that child as its
        // sprite.
        var sprite = Make.Object(name + "Sprite", go);
        Make.Add<tk2dSprite>(sprite);
        Make.Add<tk2dSpriteAnimator>(sprite, new { Library = library });
        var entity = Make.Add<T>(go, new { sprite });
        if (gun)
        {
            var g = Make.Object("Gun", go);
            // The gun child is turned 180 degrees about z, so it faces opposite to the attacker's
            // own orientation.
            g.transform.localRotation = Quaternion.Euler(0f, 0f, 180f);
            Make.Add<AudioSource>(g, new { playOnAwake = false });
            // The gun is assigned to the entity's field named "gun" through Make.Set.
            Make.Set(entity, "gun", Make.Add<WeaponSystem>(g, new { bulletSpeed = 5f }));
        }
        Make.Add<BackAttackDeathPoints>(go);
        return go;
    }

    private static OverlayInformation Info(OverlayBase prefab) { return new OverlayInformation { OverlayPrefab = prefab }; }

    /// <summary>Blank clips of half a second on the overlay's Animation, advanced on real time while the game is paused.</summary>
    private static void Clips(GameObject go, params string[] names)
    {
        // Clips start only when played, never on their own.
        var anim = Make.Add<Animation>(go, new { playAutomatically = false });
        anim.clips = names.Select(n => new AnimationClip { name = n, length = 0.5f }).ToArray();
        Make.Add<RealtimeAnimationUpdate>(go);
    }

    /// <summary>A button of an overlay: its press sends method to the overlay's copy.</summary>
    private static Collider Button(GameObject parent, string name, string overlay, string method, string label = null)
    {
        var button = Make.Object(name, parent);
        // A label is added only when one is given. The buttons built by Simple pass none, so they
        // carry no text.
        if (label != null) Make.Add<tk2dTextMesh>(button, new { text = label });
        // The wiring key is the button's name alone, for example "WatchAd" maps to
        // "ContinueOverlay/OnAdvertisementPressed". A later button with the same name would
        // replace the entry, which is why the panel-only buttons carry distinct names.
        Scenes.Wiring[name] = overlay + "/" + method;
        // A 3D BoxCollider is returned so the caller can register it with the overlay's
        // ColliderEnableListener.
        return Make.Add<BoxCollider>(button);
    }

    private static void Colliders(GameObject go, OverlayType type, params Collider[] buttons)
    {
        // One listener per overlay receives the overlay's type and the colliders of all its
        // buttons.
        Make.Add<ColliderEnableListener>(go, new { targetType = type, colliderList = buttons });
    }

    private static OverlayBase ContinueOverlay()
    {
        var go = Make.Prefab("ContinueOverlay");
        Clips(go, "ContOL_Entrance", "ContOL_Exit");
        Make.Text("ContinueTitle", go, "Continue?");
        // The countdown's display is a text created directly under the overlay, not under the
        // counter object.
        var counter = Make.Add<LinearTimedCounter>(Make.Object("ContinueCountdown", go), new { display = Make.Text("ContinueCountdownValue", go) });
        // The overlay gets the three panels as separate fields: both options, life only and ad
        // only.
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
        // All five buttons, including those in every panel and the skip button, register under
        // OverlayType.Continue.
        Colliders(go, OverlayType.Continue, buttons);
        var overlay = Make.Add<ContinueOverlay>(go, new { countdown = counter, advertisementAndLifePanel = both, lifeOnlyPanel = life, advertisementOnlyPanel = ad });
        // When the countdown finishes, this component is there to transition the overlay out.
        Make.Add<TransitionOutOLOnCounterFinish>(go);
        Make.Add<ReturnOLOnTransitionOut>(go);
        return overlay;
    }

    private static OverlayBase Dialog<T>(string name, OverlayType type, string question) where T : ContinueDialogBase
    {
        var go = Make.Prefab(name);
        Clips(go, "GeneralSubOL_Horiz_Entrance", "GeneralSubOL_Horiz_Exit");
        Make.Text(name + "Question", go, question);
        // For name "UseLifeOverlay", the buttons are "UseLifeOverlayYes" wired to
        // "UseLifeOverlay/OnConfirmPressed" and "UseLifeOverlayNo" wired to
        // "UseLifeOverlay/OnCancelPressed".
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
        // The message text starts empty; the overlay receives it as its display.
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
        // Buttons come in pairs of name and method, and integer division drops any unpaired last
        // string. The rate-us call passes four strings and gets two buttons: RateYes to
        // OnRateButtonPressed and RateLater to OnLaterButtonPressed.
        var colliders = new Collider[buttons.Length / 2];
        for (int i = 0; i < colliders.Length; i++) colliders[i] = Button(go, buttons[2 * i], name, buttons[2 * i + 1]);
        Colliders(go, type, colliders);
        var overlay = Make.Add<T>(go);
        // Only the rating reward overlay gets a coin count text, set on its field
        // coinCountDisplay.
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
            // Each value starts at "0" and is set not to publish when it finishes.
            return Make.Add<LinearTimedCounter>(row, new { display = Make.Text(name + "Value", row, "0"), publishWhenFinished = false });
        }
        // The property names are the field names of the pause and results overlays, which SetAll
        // copies across by name.
        return new { scoreCounter = Counter("Score"), coinsCounter = Counter("Coins"), bugCounter = Counter("Bugs"), distanceCounter = Counter("Distance") };
    }

    private static void SetAll(Component c, object fields)
    {
        // Each property of the anonymous object is set by name on the component through Make.Set.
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
        // The counters are assigned on the next line, once the component exists.
        var results = Make.Add<ResultsOverlay>(go, new { showRatingInEditor = false });
        SetAll(results, counters);
        Make.Add<ReturnOLOnTransitionOut>(go);
        return results;
    }

    private static OverlayBase Pause()
    {
        var go = Make.Prefab("PauseOverlay");
        // Besides entrance and exit, the pause overlay has two clips for moving to and from the
        // settings.
        Clips(go, "Entrance", "Exit", "PauseMenuSettingsReturn", "PauseMenuSettingsExit");
        Make.Text("PauseTitle", go, "Paused");
        var counters = Counters(go);
        var quest = Make.Object("QuestProgress", go);
        // The quest bar's sprite sits on its own child, and the current count has its own text.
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
        // The Done button is wired, but its collider is not passed to any ColliderEnableListener,
        // unlike the buttons of the other overlays.
        Button(go, "SettingsDone", "InGameSettingsOverlay", "OnExitClicked", "Done");
        var settings = Make.Add<InGameSettingsOverlay>(go);
        Make.Add<ReturnOLOnTransitionOut>(go);
        return settings;
    }
}
