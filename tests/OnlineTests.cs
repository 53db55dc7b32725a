// J16 cloud saves, J17 sign-in, leaderboards and the network test, J18 ads; the rules they rest on.
using System;
using System.Collections.Generic;
using Assets.Scripts.CloudSave;
using Assets.Scripts.Online;
using Assets.Utilities.MessageBus;
using Xunit;

public class OnlineTests
{
    private static List<Message> Listen()
    {
        var seen = new List<Message>();
        MessageBus.Instance.AddReceiver(Message.MessageType.SystemEvent, m => seen.Add(m));
        return seen;
    }

    [Fact]
    public void J18_AdServicesStartAtLaunchAndAnAdShownWhenReadyFinishes()
    {
        var phone = Support.NewPhone();
        var seen = Listen();
        Assert.False(AdvertisementServices.Instance.IsVungleAdReady);
        phone.Wait(1.5f);
        Assert.True(AdvertisementServices.Instance.IsVungleAdReady);
        Assert.True(AdvertisementServices.Instance.IsUnityAdReady);

        AdvertisementServices.Instance.PlayVungleAd();
        Assert.Contains(seen, m => m is AdvertisementPlayMessage);
        Assert.False(AdvertisementServices.Instance.IsVungleAdReady);
        Assert.Equal(0f, UnityEngine.Time.timeScale);
        phone.Wait(3.1f);
        Assert.Single(seen, m => m is AdvertisementFinishedMessage);
        Assert.Equal(1f, UnityEngine.Time.timeScale);
        Assert.False(AdvertisementServices.Instance.IsVungleAdReady);
        phone.Wait(1f);
        Assert.True(AdvertisementServices.Instance.IsVungleAdReady);
        Assert.Empty(UnityEngine.Engine.Errors);
    }

    [Fact]
    public void UnityAdFailsBeforeInitialisationAndIsNotReadyWhileShowing()
    {
        var phone = Support.NewPhone("MainMenu");
        var seen = Listen();
        Assert.False(AdvertisementServices.Instance.IsUnityAdReady);
        AdvertisementServices.Instance.PlayUnityAd();
        Assert.Single(seen, m => m is AdvertisementFinishedMessage);

        AdvertisementServices.Instance.Initialize();
        AdvertisementServices.Instance.PlayUnityAd();
        Assert.False(AdvertisementServices.Instance.IsUnityAdReady);
        phone.Wait(3.1f);
        Assert.Equal(2, seen.FindAll(m => m is AdvertisementFinishedMessage).Count);
        Assert.True(AdvertisementServices.Instance.IsUnityAdReady);
    }

    [Fact]
    public void CloudSaveRoundTripsAndRejectsMalformedSaves()
    {
        var data = new GlobalSaveData
        {
            Wallet = 1234.5,
            BombCount = 3,
            CharacterInfo = new[]
            {
                new CharacterSaveData { Name = "Alex", UnlockState = true, AttackPower = 2, BombLevel = 1, AttackSpeed = 4 },
                new CharacterSaveData { Name = "Adam", UnlockState = false },
            }
        };
        var back = CloudSaveParser.ParseGlobalSaveData(CloudSaveParser.EncodeGlobalSaveData(data));
        Assert.Equal(1234.5, back.Wallet);
        Assert.Equal(3, back.BombCount);
        Assert.Equal(data.CharacterInfo, back.CharacterInfo);
        Assert.Equal(12, CloudSaveParser.ParseSaveCount("agi_save_12"));

        Assert.ThrowsAny<FormatException>(() => CloudSaveParser.ParseGlobalSaveData("hello"));
        Assert.ThrowsAny<FormatException>(() => CloudSaveParser.ParseGlobalSaveData("10|2|Alex,true,1"));
        Assert.ThrowsAny<FormatException>(() => CloudSaveParser.ParseGlobalSaveData("ten|2|"));
    }
}
