// The Tutorial scene: the tutorial book shows its pages one after another on a first play; after
// the last page the transition loads the game.
using Assets.Scripts.UI.Overlays;
using UnityEngine;

public static class TutorialScene
{
    /// <summary>
    /// The pages in the order they are shown. The number of strings sets how many page overlays
    /// Build makes.
    /// </summary>
    public static readonly string[] Pages =
    {
        "Steer your hero left and right; it shoots on its own.",
        "Collect coins and power-ups, avoid the bugs.",
        "Tap the bomb to clear the screen.",
    };

    public static void Build()
    {
        Make.Add<TutorialOverlaySoundEffects>(Make.Object("TutorialSoundEffects"), new { buttonClick = Make.Clip("ButtonClick", 0.2f), panelIntroOutro = Make.Clip("PanelEffect", 0.4f) });

        var pages = new OverlayInformation[Pages.Length];
        for (int i = 0; i < Pages.Length; i++)
            pages[i] = new OverlayInformation { OverlayPrefab = MainMenuScene.TutorialPage((i + 1) + "/" + Pages.Length + " " + Pages[i]) };

        // The transition is built before the book, because the book needs its
        // SelectionCharacterTransItionComplete component.
        var transition = Make.Object("Transition", null, false);
        Make.Add<SelectionCharacterTransItionComplete>(transition, new { LoadingOverlay = Make.Prefab("LoadingOverlay") });
        MainMenuScene.TransitionClip(transition);

        var root = Make.Object("TutorialRoot");
        // The book is its own UI container. It gets the page overlays in Pages order and the
        // transition component made above.
        Make.Add<TutorialBook>(root, new { uiContainer = root, showObject = Make.Object("TutorialBackground", root, false), OverlayObject = pages, TransItionComplete = transition.GetComponent<SelectionCharacterTransItionComplete>() });
    }
}
