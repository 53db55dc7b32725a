// The character-select tutorial of a first play, which the CharacterSelect scene places: its pages
// show one after another over the heroes, each going when tapped.
using System.Linq;
using Assets.Scripts.UI.Overlays;

public static class CharacterSelectTutorial
{
    public static readonly string[] Pages =
    {
        "Browse the heroes left and right.",
        "Unlock heroes and upgrade them with coins.",
        "Tap Play to fly with your hero.",
    };

    public static void Build()
    {
        var root = Make.Object("CharacterTutorial");
        var pages = Pages.Select(p => new OverlayInformation { OverlayPrefab = MainMenuScene.TutorialPage(p) }).ToArray();
        Make.Add<TutorialCharacterSelection>(root, new { uiContainer = root, showObject = Make.Object("TutorialBackground", root, false), OverlayObject = pages });
    }
}
