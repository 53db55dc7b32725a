// J19 localization and J20's intro cutscene, through the MainMenu scene the cutscene plays in; the
// rules they rest on: fallbacks, the text mesh's font phrase, updates before Awake, the camera zoom.
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.UI.Overlays;
using Assets.Utilities;
using Assets.Utilities.MessageBus;
using Lean;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LeanTests
{
    /// <summary>
    /// Calls GetComponent on whatever GameObject.Find returns for the name, so the name must
    /// resolve to an object in the current scene.
    /// </summary>
    private static T Find<T>(string name) { return GameObject.Find(name).GetComponent<T>(); }

    /// <summary>
    /// Builds a MainMenu phone whose scene starts under the given device language, then resets the
    /// device language to English so the next test starts from English.
    /// </summary>
    private static Phone MainMenuIn(SystemLanguage language)
    {
        Application.systemLanguage = language;
        // The finally block runs only after NewPhone has returned, so the scene has already read
        // the language; resetting it does not re-translate what was built.
        try { return Support.NewPhone("MainMenu"); }
        finally { Application.systemLanguage = SystemLanguage.English; }
    }

    /// <summary>
    /// The scene starts in German, so every localized component in the cutscene must start with
    /// German text, fonts, sprites and narration.
    /// </summary>
    [Fact]
    public void TheDeviceLanguageReachesEveryLocalizedComponentAndALanguageChangeEveryEnabledOne()
    {
        var phone = MainMenuIn(SystemLanguage.German);
        Assert.Equal("Tippen zum Überspringen", Find<tk2dTextMesh>("SkipLabel").text);
        // SkipLabel and AlexName share the MainFont phrase, so both meshes take the same German
        // font.
        Assert.Equal("MainFont-German", Find<tk2dTextMesh>("SkipLabel").font.name);
        Assert.Equal("MainFont-German", Find<tk2dTextMesh>("AlexName").font.name);
        Assert.Equal("König Goo greift an!", Find<Text>("IntroCaption").text);
        Assert.Equal("IntroBanner-German", Find<Image>("IntroBanner").sprite.name);
        Assert.Equal("IntroNarration-German", Find<AudioSource>("IntroCutscene").clip.name);

        // The caption component is disabled before the switch to show that SetLanguage updates
        // only enabled components.
        Find<LeanLocalizedText>("IntroCaption").enabled = false;
        LeanLocalization.GetInstance().SetLanguage("English");
        Assert.Equal("Tap to skip", Find<tk2dTextMesh>("SkipLabel").text);
        Assert.Equal("MainFont-English", Find<tk2dTextMesh>("SkipLabel").font.name);
        Assert.Equal("MainFont-English", Find<tk2dTextMesh>("AlexName").font.name);
        Assert.Equal("IntroBanner-English", Find<Image>("IntroBanner").sprite.name);
        Assert.Equal("IntroNarration-English", Find<AudioSource>("IntroCutscene").clip.name);
        // The disabled caption still shows the German text from start-up, while every other
        // component has already changed to English.
        Assert.Equal("König Goo greift an!", Find<Text>("IntroCaption").text);
        // Re-enabling the component applies the current language, English, without another
        // SetLanguage call.
        Find<LeanLocalizedText>("IntroCaption").enabled = true;
        Assert.Equal("King Goo attacks!", Find<Text>("IntroCaption").text);

        // The logo is looked up only after the 9 s wait, so its sprite must match the language in
        // force by then, English.
        phone.Wait(9f);
        Assert.Equal("TitleLogo-English", Find<SpriteRenderer>("TitleLogo").sprite.name);
        Assert.Empty(Engine.Errors);
    }

    /// <summary>
    /// Store items, the zone banner, and fallback for a language that has no phrases, using phones
    /// built under each device language.
    /// </summary>
    [Fact]
    public void StoreItemsAndTheZoneBannerSpeakGermanAndALanguageWithoutPhrasesFallsBack()
    {
        Application.systemLanguage = SystemLanguage.German;
        try
        {
            var phone = Support.NewPhone("Store");
            // The half-second wait comes before the bug_bomb item is looked up, so the store has
            // time to show its items.
            phone.Wait(0.5f);
            var item = GameObject.Find("bug_bomb").transform;
            Assert.Equal(new[] { "Käferbombe", "300 Münzen" }, new[] { item.Find("Title").GetComponent<Text>().text, item.Find("Description").GetComponent<Text>().text });
            // Load switches the same phone to the PLAY scene; after 2 s the zone banner's name is
            // read in German.
            phone.Load("PLAY");
            phone.Wait(2f);
            Assert.Equal("Wohnzimmer", Find<tk2dTextMesh>("ZoneName").text);
            // New phones are built after the change, so the Store and PLAY scenes start up under
            // French and fall back for both the item title and the zone name.
            Application.systemLanguage = SystemLanguage.French;
            Support.NewPhone("Store").Wait(0.5f);
            Assert.Equal("Bug Bomb", GameObject.Find("bug_bomb").transform.Find("Title").GetComponent<Text>().text);
            Support.NewPhone("PLAY").Wait(2f);
            Assert.Equal("Pilot", Find<tk2dTextMesh>("ZoneName").text);
        }
        finally { Application.systemLanguage = SystemLanguage.English; }
    }

    [Fact]
    public void AMissingTranslationFallsBackOnlyWhereTheComponentAllowsIt()
    {
        // French is set after a German start, so each component shows either its fallback or the
        // German it already holds.
        MainMenuIn(SystemLanguage.German);
        LeanLocalization.GetInstance().SetLanguage("French");
        // The skip label, caption and narration fall back to their English values.
        Assert.Equal("Tap to skip", Find<tk2dTextMesh>("SkipLabel").text);
        Assert.Equal("King Goo attacks!", Find<Text>("IntroCaption").text);
        Assert.Equal("IntroNarration-English", Find<AudioSource>("IntroCutscene").clip.name);
        // The banner image and AlexName's font keep German, since they do not fall back.
        Assert.Equal("IntroBanner-German", Find<Image>("IntroBanner").sprite.name);
        Assert.Equal("MainFont-German", Find<tk2dTextMesh>("AlexName").font.name);

        var banner = Find<LeanLocalizedImage>("IntroBanner");
        // Allowing fallback and giving a fallback sprite, then updating by hand, makes the banner
        // show that sprite at once, with no language change needed.
        banner.AllowFallback = true;
        banner.FallbackSprite = new Sprite { name = "Plain" };
        banner.UpdateLocalization();
        Assert.Equal("Plain", Find<Image>("IntroBanner").sprite.name);

        // For an unknown phrase, or one with no French text, GetLocalizedText returns the default
        // that is passed in.
        Assert.Equal("fail", DynamicTranslator.GetLocalizedText("NoSuchPhrase", "fail"));
        Assert.Equal("fail", DynamicTranslator.GetLocalizedText("IntroBanner", "fail"));
        LeanLocalization.GetInstance().SetLanguage("German");
        // Once the language is back to German, the same call returns the caption's German text.
        Assert.Equal("König Goo greift an!", DynamicTranslator.GetLocalizedText("IntroCaption", "fail"));
    }

    [Fact]
    public void TheTextMeshTakesItsFontFromItsFontStylePhraseAndTellsItsListenersOfNewTextOnly()
    {
        MainMenuIn(SystemLanguage.English);
        var label = Find<LeanLocalizedTk2dTextMesh>("SkipLabel");
        int told = 0;
        // The callback counts how often the mesh reports that it has new text.
        label.RegisterTranslationCB(() => told++);

        // Setting the private font field to CreditsFont makes the mesh look up its font through
        // that font-style phrase.
        Make.Set(label, "font", Lean.FontStyle.CreditsFont);
        label.UpdateLocalization();
        Assert.Equal("CreditsFont-English", Find<tk2dTextMesh>("SkipLabel").font.name);
        // The font update came with one notification, so told is 1.
        Assert.Equal(1, told);

        // French has no TapToSkip text, so the label keeps "Tap to skip"; the text has not
        // changed, so the count stays at 1.
        LeanLocalization.GetInstance().SetLanguage("French");
        Assert.Equal("Tap to skip", Find<tk2dTextMesh>("SkipLabel").text);
        Assert.Equal(1, told);
    }

    [Fact]
    public void TextMeshesIgnoreUpdatesUntilTheyAwake()
    {
        MainMenuIn(SystemLanguage.German);
        // The object is made inactive, so the components added below have not run Awake when
        // UpdateLocalization is called.
        var late = Make.Object("Late", null, false);
        var mesh = Make.Add<tk2dTextMesh>(late, new { text = "before" });
        var text = Make.Add<LeanLocalizedTk2dTextMesh>(late, new { PhraseName = "TapToSkip" });
        var font = Make.Add<LeanLocalizedTk2dFont>(late, new { PhraseName = "MainFont" });
        // Calls made before Awake must be ignored: the text stays "before" and there is still no
        // font.
        text.UpdateLocalization();
        font.UpdateLocalization();
        Assert.Equal("before", mesh.text);
        Assert.Null(mesh.font);

        // Activating the object runs Awake, which applies the German text and font with no further
        // call.
        late.SetActive(true);
        Assert.Equal("Tippen zum Überspringen", mesh.text);
        Assert.Equal("MainFont-German", mesh.font.name);
    }

    [Fact]
    public void TheIntroCutscenePlaysItsStepsInOrderAndHandsOverToTheMenu()
    {
        var phone = Support.NewPhone("MainMenu");
        var seen = new List<Message>();
        // The receiver is added before any waiting, so every system event of the cutscene is
        // captured.
        MessageBus.Instance.AddReceiver(Message.MessageType.SystemEvent, seen.Add);
        var kingGoo = GameObject.Find("KingGoo").transform;
        var alex = GameObject.Find("Alex").transform;
        var sparks = alex.Find("Sparks").gameObject;
        var camera = GameObject.Find("UICamera").transform;
        Assert.True(Find<AudioSource>("IntroCutscene").isPlaying);

        // At 1.9 s King Goo is still between 3 and 5.9 on y, and there is no lightning yet.
        phone.Wait(1.9f);
        Assert.InRange(kingGoo.localPosition.y, 3f, 5.9f);
        Assert.Null(GameObject.Find("Lightning"));
        // At 2.1 s the lightning exists and the sparks are on, but Alex has not started shrinking
        // (scale 1).
        phone.Wait(0.2f);
        Assert.NotNull(GameObject.Find("Lightning"));
        Assert.True(sparks.activeSelf);
        Assert.Equal(1f, alex.localScale.x);
        // At 6.1 s Alex is mid-shrink (scale between 0.26 and 0.99) and the camera is mid-move on
        // z (between -9.99 and -8.01).
        phone.Wait(4f);
        Assert.InRange(alex.localScale.x, 0.26f, 0.99f);
        Assert.InRange(camera.localPosition.z, -9.99f, -8.01f);
        // At 8.3 s the lightning and sparks are gone and Alex has settled at 0.25, but the title
        // menu has not been made yet.
        phone.Wait(2.2f);
        Assert.Null(GameObject.Find("Lightning"));
        Assert.False(sparks.activeSelf);
        Assert.Equal(0.25f, alex.localScale.x, 3);
        Assert.Null(GameObject.Find("TitleMenu(Clone)"));

        // At 9.3 s the menu and settings button exist, the cutscene objects are destroyed and the
        // camera wander is on, yet no TransitionInDone has been sent.
        phone.Wait(1f);
        Assert.NotNull(GameObject.Find("TitleMenu(Clone)"));
        Assert.NotNull(GameObject.Find("SettingsButton(Clone)"));
        Assert.Null(GameObject.Find("KingGoo"));
        Assert.Null(GameObject.Find("CutsceneWindow"));
        Assert.True(camera.GetComponent<CameraWander>().enabled);
        Assert.DoesNotContain(seen, m => m is TransitionInDoneMessage);
        // At 10.8 s the main overlay's TransitionInDone has arrived.
        phone.Wait(1.5f);
        Assert.Contains(seen, m => m is TransitionInDoneMessage t && t.Type == OverlayType.Main);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void SkippingTheCutsceneCoversItAndJumpsToItsEndOnce()
    {
        var phone = Support.NewPhone("MainMenu");
        var seen = new List<Message>();
        MessageBus.Instance.AddReceiver(Message.MessageType.SystemEvent, seen.Add);
        var window = Find<tk2dSprite>("CutsceneWindow");
        // The two taps come at 3 s, in the middle of the cutscene; the second one must not start a
        // second skip.
        phone.Wait(3f);
        phone.Tap("CutsceneWindow");
        phone.Tap("CutsceneWindow");
        phone.Wait(0.3f);
        // At 3.3 s the window's alpha is between 0.1 and 0.9, so the cover is fading, and the
        // cutscene objects still exist.
        Assert.InRange(window.color.a, 0.1f, 0.9f);
        Assert.NotNull(GameObject.Find("KingGoo"));

        phone.Wait(0.3f);
        // At 3.6 s there is a single fade-complete message, and the scene is in the same end state
        // the full cutscene reaches: scale 0.25, camera z -8, narration stopped, menu made.
        Assert.Single(seen.OfType<CutsceneSkipFadeCompleteMessage>());
        Assert.Null(GameObject.Find("KingGoo"));
        Assert.Null(GameObject.Find("Lightning"));
        Assert.False(GameObject.Find("Alex").transform.Find("Sparks").gameObject.activeSelf);
        Assert.Equal(0.25f, GameObject.Find("Alex").transform.localScale.x, 3);
        Assert.Equal(-8f, GameObject.Find("UICamera").transform.localPosition.z, 1);
        Assert.False(Find<AudioSource>("IntroCutscene").isPlaying);
        Assert.NotNull(GameObject.Find("TitleMenu(Clone)"));

        phone.Wait(1.5f);
        Assert.Single(seen.OfType<MainMenuAssembledMessage>());
        Assert.Null(GameObject.Find("CutsceneWindow"));
        // The further 8 s carries the run past 10.8 s, when the full cutscene would have finished
        // on its own, and there is still only one TransitionInDone and one TitleMenu.
        phone.Wait(8f);
        Assert.Single(seen.OfType<TransitionInDoneMessage>(), t => t.Type == OverlayType.Main);
        Assert.Single(GameObject.Find("MenuRoot").GetComponentsInChildren<Transform>(), t => t.name == "TitleMenu(Clone)");
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheCameraRecieverZoomsInWithoutWanderAndRestoresItAfter()
    {
        var phone = Support.NewPhone("MainMenu");
        // After 10 s the cutscene has ended and the camera wander is running.
        phone.Wait(10f);
        var camera = GameObject.Find("UICamera").transform;
        var wander = camera.GetComponent<CameraWander>();
        Assert.True(wander.enabled);

        Find<Animation>("CameraReciever").Play("CameraZoomIn");
        // The wander is switched off within 0.02 s of the zoom starting.
        phone.Wait(0.02f);
        Assert.False(wander.enabled);
        phone.Wait(0.5f);
        // At 0.52 s the camera is partway, between -7.9 and -7.1 on z; at 1.12 s it has settled at
        // -7 and the wander is back on.
        Assert.InRange(camera.localPosition.z, -7.9f, -7.1f);
        phone.Wait(0.6f);
        Assert.Equal(-7f, camera.localPosition.z, 3);
        Assert.True(wander.enabled);
    }

    [Fact]
    public void ASkipEndingAfterTheMenuFlewInLeavesThatOneMenu()
    {
        var phone = Support.NewPhone("MainMenu");
        var seen = new List<Message>();
        MessageBus.Instance.AddReceiver(Message.MessageType.SystemEvent, seen.Add);
        // The tap at 8.2 s falls near the point where the cutscene builds the menu by itself.
        phone.Wait(8.2f);
        phone.Tap("CutsceneWindow");
        phone.Wait(4f);
        Assert.Single(seen.OfType<CutsceneSkipFadeCompleteMessage>());
        var menu = GameObject.Find("MenuRoot").GetComponentsInChildren<Transform>();
        // The skip and the running timeline must not both build the menu: there is exactly one
        // TitleMenu, one SettingsButton and one TransitionInDone.
        Assert.Single(menu, t => t.name == "TitleMenu(Clone)");
        Assert.Single(menu, t => t.name == "SettingsButton(Clone)");
        Assert.Single(seen.OfType<TransitionInDoneMessage>(), t => t.Type == OverlayType.Main);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ALanguageWithTextButNoFontKeepsTheFontAndShowsTheText()
    {
        MainMenuIn(SystemLanguage.English);
        var label = Find<LeanLocalizedTk2dTextMesh>("SkipLabel");
        int told = 0;
        label.RegisterTranslationCB(() => told++);
        // Only TapToSkip gets a Spanish entry, so MainFont has no Spanish font to offer.
        LeanLocalization.GetInstance().Phrases.Find(p => p.Name == "TapToSkip").AddTranslation("Spanish").Text = "Toca para saltar";

        LeanLocalization.GetInstance().SetLanguage("Spanish");
        Assert.Equal("Toca para saltar", Find<tk2dTextMesh>("SkipLabel").text);
        // The text changes to Spanish while the English font stays, and the listener is told once.
        Assert.Equal("MainFont-English", Find<tk2dTextMesh>("SkipLabel").font.name);
        Assert.Equal(1, told);
    }
}
