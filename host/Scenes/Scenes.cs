// The scenes of the build, one builder a scene, and the buttons whose press calls another method
// than OnClick.
using System;
using System.Collections.Generic;

public static partial class Scenes
{
    private static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>
    {
        { "Splash", SplashScene.Build },
        { "MainMenu", MainMenuScene.Build },
        { "Credits", CreditsScene.Build },
        { "Tutorial", TutorialScene.Build },
        { "PickABug", PickABugScene.Build },
        { "CharacterSelect", CharacterSelectScene.Build },
        { "Store", StoreScene.Build },
        { "Testing", TestingScene.Build },
        { "PLAY", PlayScene.Build },
        { "Game", PlayScene.Build },
    };

    /// <summary>Button name to the method its press calls, where it is not OnClick.</summary>
    public static readonly Dictionary<string, string> Wiring = new Dictionary<string, string>();

    public static void Build(string scene)
    {
        Action build;
        if (!builders.TryGetValue(scene, out build)) throw new ArgumentException("no scene " + scene);
        Wiring.Clear();
        build();
    }
}
