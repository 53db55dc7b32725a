// The stand-in for the Unity player on a phone: starts the game at the Splash scene (or the scene
// named on the command line) and plays it by the typed commands of README.md. The phone's language
// is English unless the environment variable GAME_LANGUAGE names another (German, French, ...).
using System;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        var phone = new Phone(Environment.GetEnvironmentVariable("GAME_DATA") ?? "data");
        var language = Environment.GetEnvironmentVariable("GAME_LANGUAGE");
        if (language != null) Application.systemLanguage = (SystemLanguage)Enum.Parse(typeof(SystemLanguage), language, true);
        phone.Start(args.Length > 0 ? args[0] : "Splash");
        string line;
        while (!phone.Quit && (line = Console.ReadLine()) != null)
        {
            phone.Execute(line);
        }
        return 0;
    }
}
