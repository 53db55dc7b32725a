// What the tests share: a fresh phone over a fresh data folder, and a restart over the same one.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Support
{
    /// <summary>A new phone as a first start of the game: fresh data folder, no singletons left.</summary>
    public static Phone NewPhone(string scene = "Splash", string data = null)
    {
        data = data ?? Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(data);
        ForgetSingletons();
        var phone = new Phone(data);
        phone.Start(scene);
        return phone;
    }

    /// <summary>Quits and starts the game again over the same data folder.</summary>
    public static Phone Restart(string scene = "Splash")
    {
        return NewPhone(scene, Application.persistentDataPath);
    }

    /// <summary>A restart of the process clears every static instance the game keeps.</summary>
    public static void ForgetSingletons()
    {
        var game = typeof(SplashScreenController).Assembly;
        foreach (var t in game.GetTypes().Where(t => !t.IsGenericTypeDefinition))
            foreach (var f in t.GetFields(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public))
                if (!f.IsLiteral && !f.IsInitOnly && (f.FieldType == t || f.FieldType.IsAssignableFrom(t)) && !f.FieldType.IsValueType)
                    f.SetValue(null, null);
    }

    public static void Run(Phone phone, params string[] commands)
    {
        foreach (var c in commands) phone.Execute(c);
    }
}
