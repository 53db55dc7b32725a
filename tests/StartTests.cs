// J1: the splash runs through the host's loop to the main menu; the rules it rests on.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Assets.Utilities;
using Assets.Utilities.MessageBus;
using UnityEngine;
using Xunit;

public class StartTests
{
    /// <summary>
    /// The receiver keeps every SystemEvent message. After 1.5 seconds the fade-in message must be
    /// among them with DailyNotification at 1, and 2 more seconds must reach the main menu.
    /// </summary>
    [Fact]
    public void SplashFadesInAndOutAndLoadsTheMainMenu()
    {
        var phone = Support.NewPhone();
        var faded = new List<Message>();
        MessageBus.Instance.AddReceiver(Message.MessageType.SystemEvent, m => faded.Add(m));
        Assert.Equal("Splash", phone.Scene);
        phone.Wait(1.5f);
        Assert.Contains(faded, m => m is SplashFadeInCompleteMessage);
        Assert.Equal(1, PlayerPrefs.GetInt("DailyNotification"));
        phone.Wait(2f);
        Assert.Equal("MainMenu", phone.Scene);
        Assert.Empty(Engine.Errors);

        // A second start replaces the notification of the first.
        var output = new StringWriter();
        // Console output is captured for the restart alone and handed back in the finally, so
        // later tests never write into this StringWriter.
        var console = System.Console.Out;
        System.Console.SetOut(output);
        try { Support.Restart().Wait(1.5f); }
        finally { System.Console.SetOut(console); }
        // Both lines are matched as one string, so the cancel must come directly before the new
        // schedule, both under number 1.
        Assert.Contains("[notification] cancelled #1\n[notification] scheduled #1: ", output.ToString());
    }
}

/// <summary>
/// Each test calls Support.ForgetSingletons first, so the bus holds only the receivers the test
/// adds.
/// </summary>
public class MessageBusRules
{
    private class Ping : Message { public Ping() : base(MessageType.NpcEvent) { } }

    [Fact]
    public void HandlersRunInOrderOnceEachAndOnlyForTheirType()
    {
        Support.ForgetSingletons();
        var bus = MessageBus.Instance;
        var calls = new List<string>();
        // The same delegate is added twice yet runs once, so a repeated add is ignored. A handler
        // added during the publish runs in that same publish after the others, and the PlayerEvent
        // handler stays silent for an NpcEvent message.
        MessageBus.ProcessMessage first = m => calls.Add("first");
        bus.AddReceiver(Message.MessageType.NpcEvent, first);
        bus.AddReceiver(Message.MessageType.NpcEvent, first);
        bus.AddReceiver(Message.MessageType.NpcEvent, m =>
        {
            calls.Add("second");
            bus.AddReceiver(Message.MessageType.NpcEvent, late => calls.Add("late"));
        });
        bus.AddReceiver(Message.MessageType.PlayerEvent, m => calls.Add("player"));
        bus.PublishMessage(new Ping());
        Assert.Equal(new[] { "first", "second", "late" }, calls);
    }

    [Fact]
    public void AHandlerLeavingTheBusWhileItsMessageIsPublishedSkipsNoOtherHandler()
    {
        Support.ForgetSingletons();
        var bus = MessageBus.Instance;
        var calls = new List<string>();
        // Set to null first so the lambda can name itself when it removes itself. Removing it
        // mid-publish must not skip "next", and the second publish reaches only "next".
        MessageBus.ProcessMessage once = null;
        once = m => { calls.Add("once"); bus.RemoveReceiver(Message.MessageType.NpcEvent, once); };
        bus.AddReceiver(Message.MessageType.NpcEvent, once);
        bus.AddReceiver(Message.MessageType.NpcEvent, m => calls.Add("next"));
        bus.PublishMessage(new Ping());
        bus.PublishMessage(new Ping());
        Assert.Equal(new[] { "once", "next", "next" }, calls);
    }
}

public class LoggerRules
{
    /// <summary>
    /// LogLevel is static, so the finally restores it along with the console. The MessageBus source
    /// prints nothing even at a level that passes. Warning drops a default-level call but keeps an
    /// Error call, and None drops both.
    /// </summary>
    [Fact]
    public void OnlyListedSourcesAtOrAboveTheLevelAreLogged()
    {
        var output = new System.IO.StringWriter();
        var console = System.Console.Out;
        System.Console.SetOut(output);
        var level = Assets.Utilities.Logger.LogLevel;
        try
        {
            Assets.Utilities.Logger.Log("TouchControls", "M", "shown");
            Assets.Utilities.Logger.Log("MessageBus", "M", "hidden source");
            Assets.Utilities.Logger.LogLevel = Assets.Utilities.Logger.Level.Warning;
            Assets.Utilities.Logger.Log("TouchControls", "M", "hidden level");
            Assets.Utilities.Logger.Log("TouchControls", "M", "warned", Assets.Utilities.Logger.Level.Error);
            Assets.Utilities.Logger.LogLevel = Assets.Utilities.Logger.Level.None;
            Assets.Utilities.Logger.Log("TouchControls", "M", "none", Assets.Utilities.Logger.Level.Error);
        }
        finally
        {
            System.Console.SetOut(console);
            Assets.Utilities.Logger.LogLevel = level;
        }
        var text = output.ToString();
        Assert.Contains("[TouchControls::M][Verbose]: shown", text);
        // For the Error call only the "Error: " marker and the text are checked, not the bracketed
        // prefix.
        Assert.Contains("Error: ", text);
        Assert.Contains("warned", text);
        Assert.DoesNotContain("hidden", text);
        Assert.DoesNotContain("none", text);
    }
}

public class SplashRules
{
    /// <summary>
    /// The language is set before Splash loads, and the phrases are cleared after the load but
    /// before any time passes. The notification is therefore set up under that language, with or
    /// without phrases.
    /// </summary>
    private static string NotificationAfterSplash(bool phrases, SystemLanguage language)
    {
        var phone = Support.NewPhone("MainMenu");
        Application.systemLanguage = language;
        phone.Load("Splash");
        if (!phrases) Lean.LeanLocalization.GetInstance().Phrases.Clear();
        phone.Wait(0.1f);
        Application.systemLanguage = SystemLanguage.English;
        return Object.FindObjectOfType<SplashScreenController>().dailyNotification.message;
    }

    [Fact]
    public void NotificationUsesThePhraseOfTheDeviceLanguageElseTheFallbackMessage()
    {
        Assert.StartsWith("Tägliche Nachricht", NotificationAfterSplash(true, SystemLanguage.German));
        Assert.Contains(NotificationAfterSplash(false, SystemLanguage.German), SplashScene.DailyMessages);
        // This is the controller from the second call, whose phrases were cleared. Each reflected
        // SetupNotification call therefore draws from SplashScene.DailyMessages, and 100 draws
        // must reach every message.
        var splash = Object.FindObjectOfType<SplashScreenController>();
        var sent = new HashSet<string>();
        for (int i = 0; i < 100; i++)
        {
            typeof(SplashScreenController).GetMethod("SetupNotification", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(splash, null);
            sent.Add(splash.dailyNotification.message);
        }
        Assert.Equal(SplashScene.DailyMessages.Length, sent.Count);
    }
}
