// The Credits scene: the clouds scroll behind the rolling credits; when the roll ends (or on Back)
// the transition loads the main menu again.
using Assets.Scripts.UI.Credits;
using Assets.Scripts.UI.MainMenu;
using UnityEngine;

public static class CreditsScene
{
    public const float RollLength = 12f;

    public static void Build()
    {
        Make.Add<TitleScreenMusic>(Make.Object("CreditsMusic"), new { bgMusic = Make.Clip("CreditsMusic", 60f) });

        var clouds = Make.Object("Clouds");
        var current = Make.Object("Cloud1", clouds);
        var next = Make.Object("Cloud2", clouds);
        next.transform.localPosition = new Vector3(-29.99f, 0f, 0f);
        Make.Add<ScrollingClouds>(clouds, new { current, next });

        var roll = Make.Object("CreditsRoll");
        Make.Text("Title", roll, "Credits");
        Make.Text("Thanks", roll, "Thanks for playing!");
        Make.Add<PlayTransitionComplete>(roll, new { LoadingOverlay = Make.Prefab("LoadingOverlay"), sceneName = PlayTransitionComplete.MainMenu });
        MainMenuScene.Clip(roll, "CreditsRoll", RollLength, true).AddEvent(new AnimationEvent { time = RollLength, functionName = "OnTransitionComplete" });

        Make.Object("Back", roll);
        Scenes.Wiring["Back"] = "CreditsRoll/OnTransitionComplete";
    }
}
