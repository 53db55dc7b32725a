// The stand-in for the Unity player on a phone: starts the game at the Splash scene (or the scene
// named on the command line) and plays it by the typed commands of README.md.
using System;

public static class Program
{
    public static int Main(string[] args)
    {
        var phone = new Phone(Environment.GetEnvironmentVariable("GAME_DATA") ?? "data");
        phone.Start(args.Length > 0 ? args[0] : "Splash");
        string line;
        while (!phone.Quit && (line = Console.ReadLine()) != null)
        {
            phone.Execute(line);
        }
        return 0;
    }
}
