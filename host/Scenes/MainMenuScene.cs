// The MainMenu scene.
using UnityEngine;

public static class MainMenuScene
{
    public static void Build()
    {
        Make.Add<TitleScreenMusic>(Make.Object("TitleScreenMusic"), new { bgMusic = Make.Clip("TitleMusic", 60f) });
        Make.Add<AudioControllerReceiver>(Make.Object("AudioControllerReceiver"));
        MainMenuCutscene.Build(Make.Object("MenuRoot"), Make.Prefab("TitleMenu"), Make.Prefab("SettingsButton"));
        MainMenuOnline.Build();
        MainMenuQuests.Build();
    }
}
