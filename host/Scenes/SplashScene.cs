// The Splash scene: the fading logo with its daily notification, the device language reader and
// the title music.
using System.Collections.Generic;
using Lean;
using UnityEngine;

public static class SplashScene
{
    /// <summary>
    /// Shared with SplashScreenController, and each message's index forms its phrase key.
    /// </summary>
    public static readonly string[] DailyMessages =
    {
        "Your hero is waiting!",
        "The bugs are back. Time to fly!",
        "A new day, a new high score?",
        "Daily quests are ready.",
        "Come back and beat your record!",
    };

    public static void Build()
    {
        var phrases = new Dictionary<string, Dictionary<string, string>>();
        for (int i = 0; i < DailyMessages.Length; i++)
            phrases["dn" + i] = new Dictionary<string, string> { { "English", DailyMessages[i] }, { "German", "Tägliche Nachricht " + i } };
        Make.Phrases(phrases);

        var splash = Make.Object("Splash");
        Make.Add<tk2dSprite>(splash);
        // The daily notification is given ID 1.
        Make.Add<SplashScreenController>(splash, new { dailyNotification = new ELANNotification { ID = 1 }, dailyMessages = DailyMessages });
        Make.Add<TitleScreenMusic>(Make.Object("TitleScreenMusic"), new { bgMusic = Make.Clip("TitleMusic", 60f) });
        SplashOnline.Build();
    }
}
