// The intro cutscene, which the MainMenu scene opens with: King Goo is lowered on his string and
// fires lightning at Alex, who shrinks; the camera rides its rail forwards, the main menu and the
// settings button fly in. The cutscene window lets the player skip it. Its captions, narration and
// logo are localized, in English and German. The camera reciever's zoom-in animation calls its
// ZoomIn and, when the zoom is done, OnZoomInComplete.
using System.Collections.Generic;
using Assets.Utilities;
using Lean;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Adds the cutscene's objects to the scene being built. The prefabs passed in gain Animation
/// clips, and the title menu also gains a TitleLogo child.
/// </summary>
public static class MainMenuCutscene
{
    /// <summary>Builds the cutscene into the menu scene: the menu's root, its title menu and settings button prefabs.</summary>
    public static void Build(GameObject menuRoot, GameObject titleMenuPrefab, GameObject settingsButtonPrefab)
    {
        // Only these two phrases get text here. The three phrases added in the loop below carry
        // objects instead: a narration clip, a banner sprite and a logo sprite.
        var loc = Make.Phrases(new Dictionary<string, Dictionary<string, string>>
        {
            { "TapToSkip", new Dictionary<string, string> { { "English", "Tap to skip" }, { "German", "Tippen zum Überspringen" } } },
            { "IntroCaption", new Dictionary<string, string> { { "English", "King Goo attacks!" }, { "German", "König Goo greift an!" } } },
        });
        Make.FontPhrases();
        // For German this adds the clip "IntroNarration-German" and the sprites
        // "IntroBanner-German" and "TitleLogo-German" to the three phrases.
        foreach (var language in new[] { "English", "German" })
        {
            Translation(loc, "IntroNarration", language).Object = Make.Clip("IntroNarration-" + language, 9f);
            Translation(loc, "IntroBanner", language).Object = new Sprite { name = "IntroBanner-" + language };
            Translation(loc, "TitleLogo", language).Object = new Sprite { name = "TitleLogo-" + language };
        }

        // Animate reuses a clip of that name if the prefab already has one, so the lengths given
        // here only apply when the clip is new.
        Animate(titleMenuPrefab, "MainMenuFlyIn", 1.5f);
        Animate(settingsButtonPrefab, "SettingsButtonEntrance", 1f);

        var uiCamera = Make.Object("UICamera");
        uiCamera.transform.localPosition = new Vector3(0f, 0f, -10f);
        Make.Add<Camera>(uiCamera);
        Make.Add<RailZoom>(uiCamera, new { railEnd = new Vector3(0f, 0f, -8f) });
        // CameraWander is added switched off. The rail and zoom components on the camera stay
        // enabled.
        Make.Add<CameraWander>(uiCamera).enabled = false;
        Make.Add<CameraZoom>(uiCamera);
        var cameraReciever = Make.Object("CameraReciever");
        Make.Add<CameraReciever>(cameraReciever, new { targetCam = uiCamera });
        var zoomIn = Animate(cameraReciever, "CameraZoomIn", 1f);
        // The two events sit at the start and the end of the one-second clip, so OnZoomInComplete
        // comes only once the whole clip has played.
        zoomIn.AddEvent(new AnimationEvent { time = 0f, functionName = "ZoomIn" });
        zoomIn.AddEvent(new AnimationEvent { time = 1f, functionName = "OnZoomInComplete" });

        var lightning = Make.Object("Lightning", null, false);
        var kingGoo = Make.Object("KingGoo");
        // King Goo starts at y = 6, above Alex at y = -1, and is lowered from there.
        kingGoo.transform.localPosition = new Vector3(0f, 6f, 0f);
        Make.Add<tk2dSprite>(kingGoo);
        Make.Add<LowerKingGoo>(kingGoo);
        Make.Add<KingGooController>(kingGoo, new { lightning });

        var alex = Make.Object("Alex");
        alex.transform.localPosition = new Vector3(0f, -1f, 0f);
        Make.Add<tk2dSprite>(alex);
        Make.Add<AlexShrinkController>(alex, new { sparks = Make.Object("Sparks", alex, false) });
        var alexName = Make.Text("AlexName", alex, "Alex");
        Make.Add<LeanLocalizedTk2dFont>(alexName.gameObject).PhraseName = FontStyle.MainFont.ToString();

        var window = Make.Object("CutsceneWindow");
        // The window's sprite starts fully transparent (alpha 0), with an AlphaFade of half a
        // second on the same object.
        Make.Add<tk2dSprite>(window).color = new Color(0f, 0f, 0f, 0f);
        Make.Add<AlphaFade>(window, new { fadeTime = 0.5f });
        Make.Add<CutsceneWindow>(window);
        var skip = Make.Text("SkipLabel", window);
        Make.Add<LeanLocalizedTk2dTextMesh>(skip.gameObject, new { PhraseName = "TapToSkip", allowFallback = true, fallbackText = "Tap to skip", font = FontStyle.MainFont });

        var banner = Make.Object("IntroBanner", window);
        Make.Add<Image>(banner);
        Make.Add<LeanLocalizedImage>(banner, new { PhraseName = "IntroBanner" });
        var caption = Make.Object("IntroCaption", banner);
        Make.Add<Text>(caption);
        Make.Add<LeanLocalizedText>(caption, new { PhraseName = "IntroCaption", AllowFallback = true, FallbackText = "King Goo attacks!" });
        var logo = Make.Object("TitleLogo", titleMenuPrefab);
        Make.Add<SpriteRenderer>(logo);
        Make.Add<LeanLocalizedSpriteRenderer>(logo, new { PhraseName = "TitleLogo" });

        var cutscene = Make.Object("IntroCutscene");
        // English narration is the clip the AudioSource starts with and also the fallback for any
        // language without a translation.
        var narration = Make.Clip("IntroNarration-English", 9f);
        Make.Add<AudioSource>(cutscene, new { clip = narration });
        Make.Add<LeanLocalizedAudioSource>(cutscene, new { PhraseName = "IntroNarration", AllowFallback = true, FallbackAudioClip = narration });
        Make.Add<IntroCutsceneManager>(cutscene, new
        {
            timeToLowerKingGoo = 0.5f,
            kingGooMarionette = kingGoo,
            garnoLinMarionette = alex,
            titleMenuPrefab,
            settingsButtonPrefab,
            menuRoot,
            cutsceneWindow = window,
            lightningEffects = lightning,
            uiCamera,
        });
    }

    /// <summary>
    /// Looks the phrase up by name and adds it when it is absent. The first language in the loop
    /// therefore creates each phrase, and the second adds its translation to the same phrase.
    /// </summary>
    private static LeanTranslation Translation(LeanLocalization loc, string phraseName, string language)
    {
        var phrase = loc.Phrases.Find(p => p.Name == phraseName);
        if (phrase == null) loc.Phrases.Add(phrase = new LeanPhrase { Name = phraseName });
        return phrase.AddTranslation(language);
    }

    /// <summary>The object's clip of that name, added when the object has none.</summary>
    private static AnimationClip Animate(GameObject go, string name, float length)
    {
        var animation = Make.Add<Animation>(go);
        // When the object already has a clip of that name, that clip is returned as it is, and
        // playAutomatically is left untouched.
        if (animation[name] != null) return animation[name].clip;
        animation.playAutomatically = false;
        var clip = new AnimationClip { length = length };
        animation.AddClip(clip, name);
        return clip;
    }
}
