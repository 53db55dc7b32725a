// J1: the splash runs through the host's loop to the main menu; the rules it rests on.
using System.Collections.Generic;
using System.Linq;
using Assets.Utilities;
using Assets.Utilities.MessageBus;
using UnityEngine;
using Xunit;

public class StartTests
{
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
    }
}
