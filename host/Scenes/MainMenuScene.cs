// The MainMenu scene: the title menu with its buttons and the settings button (flown in by the
// intro cutscene), the settings panel with its toggles and the credits button, the tutorial
// overlay of a first play, the transition to the next scene, the menu's sound effects and music.
using Assets.Scripts.SoundEffects;
using Assets.Scripts.UI;
using Assets.Scripts.UI.MainMenu;
using Assets.Scripts.UI.Overlays;
using UnityEngine;

public static class MainMenuScene
{
    public static void Build()
    {
        Make.Add<TitleScreenMusic>(Make.Object("TitleScreenMusic"), new { bgMusic = Make.Clip("TitleMusic", 60f) });
        Make.Add<AudioControllerReceiver>(Make.Object("AudioControllerReceiver"));
        var sounds = Make.Object("MainMenuSoundEffects");
        Make.Add<MainMenuSoundEffects>(sounds, new { buttonClick = Make.Clip("ButtonClick", 0.2f), panelIntroOutro = Make.Clip("PanelEffect", 0.4f), excitingButtonClick = Make.Clip("ExcitingClick", 0.5f) });
        Make.Add<MainMenuSFXManager>(sounds, new { buttonClick = Make.Clip("ButtonClick", 0.2f) });

        var menuRoot = Make.Object("MenuRoot");
        var titleMenu = TitleMenu();
        var settingsButton = SettingsButton();

        var transitionImage = Make.Object("TransitionImage", null, false);
        Make.Add<PlayTransitionComplete>(transitionImage, new { LoadingOverlay = Make.Prefab("LoadingOverlay"), TitleScreen = menuRoot });
        TransitionClip(transitionImage);
        Make.Add<MainMenuStateTransitioner>(Make.Object("Transitioner"), new { transitionImage });

        MainMenuCutscene.Build(menuRoot, titleMenu, settingsButton);
        MainMenuOnline.Build();
        MainMenuQuests.Build();
        var templates = titleMenu.transform.parent;
        Make.Add<MainMenuPanelListener>(menuRoot, new { settingsPanelPrefab = SettingsPanel(), questPanelPrefab = templates.Find("QuestPanel").gameObject, questClaimPrefab = templates.Find("QuestClaim").gameObject, menuRoot });

        Make.Add<MainMenuUIChoreographer>(Make.Object("Choreographer"), new
        {
            uiContainer = menuRoot,
            connectToGPGOverlay = Connect<MainMenuConnectDialogOverlay>("ConnectDialog", "Would you like to sign in to Google Play Games?", "Yes", "OnConfirmPressed", "No", "OnCancelPressed"),
            connectingOverlay = Connect<MainMenuConnectingOverlay>("ConnectingOverlay", "Connecting...", "CancelConnecting", "CancelClicked"),
            connectionResultOverlay = ConnectionResult(),
            loadSaveGamesOverlay = Connect<MainMenuLoadingSavesOverlay>("LoadingSavesOverlay", "Loading your saves...", "CancelLoading", "CancelClicked"),
        });

        var tutorial = Make.Object("MainMenuTutorial", menuRoot);
        var page = TutorialPage("Tap Play to pick your hero and fly!");
        Make.Add<MainMenuTutorial>(tutorial, new { uiContainer = menuRoot, showObject = Make.Object("TutorialBackground", tutorial, false), OverlayObject = new OverlayInformation { OverlayPrefab = page } });
    }

    /// <summary>The title menu prefab: the main buttons, switched off while a panel is up, and the high score.</summary>
    private static GameObject TitleMenu()
    {
        var menu = Make.Prefab("TitleMenu");
        Make.Add<MainMenuController>(menu);
        var buttons = new[] { "Play", "Store", "Rank", "Quest" };
        var colliders = new Collider[buttons.Length];
        for (int i = 0; i < buttons.Length; i++)
        {
            colliders[i] = Make.Add<BoxCollider>(Make.Object(buttons[i], menu));
            Scenes.Wiring[buttons[i]] = "TitleMenu/" + buttons[i] + "ButtonClicked";
        }
        Make.Add<ColliderEnableListener>(menu, new { colliderList = colliders });
        var highScore = Make.Object("HighScore", menu);
        Make.Add<HighScoreDisplay>(highScore, new { display = Make.Text("HighScoreValue", highScore) });
        return menu;
    }

    /// <summary>The settings button prefab, which flies in and out with the menu and is switched off while a panel is up.</summary>
    private static GameObject SettingsButton()
    {
        var button = Make.Prefab("SettingsButton");
        Make.Add<ColliderEnableListener>(button, new { colliderList = new Collider[] { Make.Add<BoxCollider>(button) } });
        Make.Add<SettingsButtonOverlay>(button);
        Clip(button, "SettingsButtonEntrance", 0.5f);
        Clip(button, "SettingsButtonExit", 0.5f);
        Scenes.Wiring["SettingsButton"] = "SettingsButtonClicked";
        return button;
    }

    /// <summary>A connection overlay of the choreographer: its message and buttons (name, method), which it enables once in.</summary>
    private static OverlayInformation Connect<T>(string name, string text, params string[] buttons) where T : OverlayBase
    {
        var overlay = Make.Prefab(name);
        Clip(overlay, "MainMenu_GeneralConnectOL_Entrance", 0.5f);
        Clip(overlay, "MainMenu_GeneralConnectOL_Exit", 0.5f);
        Make.Text("Message", overlay, text);
        var colliders = new Collider[buttons.Length / 2];
        for (int i = 0; i < buttons.Length; i += 2)
        {
            colliders[i / 2] = Make.Add<BoxCollider>(Make.Object(buttons[i], overlay));
            Scenes.Wiring[buttons[i]] = name + "/" + buttons[i + 1];
        }
        Make.Add<ColliderEnableListener>(overlay, new { colliderList = colliders });
        var component = Make.Add<T>(overlay);
        Make.Add<DestroyOLOnTransitionOut>(overlay);
        return new OverlayInformation { OverlayPrefab = component };
    }

    private static OverlayInformation ConnectionResult()
    {
        var overlay = Make.Prefab("ConnectionResult");
        Clip(overlay, "MainMenu_GeneralConnectOL_Entrance", 0.5f);
        Clip(overlay, "MainMenu_GeneralConnectOL_Exit", 0.5f);
        var pass = Make.Text("Connected", overlay, "Connected!");
        var fail = Make.Text("NotConnected", overlay, "Could not connect.");
        var result = Make.Add<MainMenuConnectionResultOverlay>(overlay, new { pass = pass.gameObject, fail = fail.gameObject });
        Make.Add<DestroyOLOnTransitionOut>(overlay);
        return new OverlayInformation { OverlayPrefab = result };
    }

    /// <summary>The settings panel prefab: music, sound effects, control type and cloud save toggles, exit and credits.</summary>
    private static GameObject SettingsPanel()
    {
        var panel = Make.Prefab("SettingsPanel");
        Make.Text("Title", panel, "Settings");
        Clip(panel, "SettingsEntrance", 0.5f);
        Clip(panel, "SettingsExit", 0.5f).AddEvent(new AnimationEvent { time = 0.5f, functionName = "OnExitComplete" });
        Make.Add<SettingsAnimationReciever>(panel);
        Toggle(panel, SettingsType.MUSIC, "Music", "MusicOn", "MusicOff");
        Toggle(panel, SettingsType.SOUND_EFFECTS, "Effects", "EffectsOn", "EffectsOff");
        Toggle(panel, SettingsType.CONTROL_TYPE, "Controls", "TapControl", "TiltControl");
        Toggle(panel, SettingsType.SOCIAL_MEDIA, "CloudSave", "CloudSaveOn", "CloudSaveOff");
        Make.Add<ExitButton>(Make.Object("Exit", panel), new { panel });
        Make.Object("Credits", panel);
        Scenes.Wiring["Credits"] = "Transitioner/TransitionToCredits";
        return panel;
    }

    /// <summary>A setting's pair of toggle buttons: the first is on (or tap control), the second off (or tilt).</summary>
    private static void Toggle(GameObject panel, SettingsType type, string name, string first, string second)
    {
        var setting = Make.Object(name, panel);
        var buttons = new[] { Make.Add<tk2dUIToggleButton>(Make.Object(first, setting)), Make.Add<tk2dUIToggleButton>(Make.Object(second, setting)) };
        var group = Make.Add<tk2dUIToggleButtonGroup>(setting, new { toggleButtons = buttons, changeTarget = setting, changeMethod = "UpdateSettings" });
        foreach (var b in buttons) b.group = group;
        Make.Add<SettingsToggleButton>(setting, new { toggleType = type, toggleReference = group, shouldSendMessage = true });
    }

    /// <summary>A page of the tutorial: an overlay that goes when tapped.</summary>
    public static MainMenuTutorialOverlay TutorialPage(string text)
    {
        var page = Make.Prefab("TutorialPage");
        Make.Text("TutorialText", page, text);
        var overlay = Make.Add<MainMenuTutorialOverlay>(page);
        overlay.InClip = Clip(page, "Tutorial_OL_Entrance", 0.5f);
        overlay.OutClip = Clip(page, "Tutorial_OL_Exit", 0.5f);
        Scenes.Wiring["TutorialPage"] = "ClickHidden";
        return overlay;
    }

    /// <summary>The transition's wipe: played when shown, it tells its object when it starts and when it has covered the screen.</summary>
    public static void TransitionClip(GameObject transition)
    {
        var clip = Clip(transition, "Transition", 1f, true);
        clip.AddEvent(new AnimationEvent { time = 0f, functionName = "OnTransitionStart" });
        clip.AddEvent(new AnimationEvent { time = 1f, functionName = "OnTransitionComplete" });
    }

    /// <summary>Adds a blank animation clip to the object's Animation; the default clip plays when the object is shown.</summary>
    public static AnimationClip Clip(GameObject go, string name, float length, bool playOnShow = false)
    {
        var animation = go.GetComponent<Animation>() ?? go.AddComponent<Animation>();
        var clip = new AnimationClip { length = length };
        animation.AddClip(clip, name);
        if (playOnShow) animation.clip = clip;
        return clip;
    }
}
