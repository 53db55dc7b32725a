// Stand-in for the Vungle ad plug-in: init fetches an ad and reports it playable; playAd plays it
// (see AdPlayer) unless another ad shows, reports it finished and fetches the next. The events live
// on AdPlayer.
using System;
using UnityEngine;

public class AdFinishedEventArgs
{
}

public static class Vungle
{
    public static event Action<bool> adPlayableEvent { add { AdPlayer.Instance.vunglePlayable += value; } remove { if (AdPlayer.Existing != null) AdPlayer.Existing.vunglePlayable -= value; } }
    public static event Action<AdFinishedEventArgs> onAdFinishedEvent { add { AdPlayer.Instance.vungleFinished += value; } remove { if (AdPlayer.Existing != null) AdPlayer.Existing.vungleFinished -= value; } }

    public static void init(string androidAppId, string iosAppId, string windowsAppId)
    {
        Console.WriteLine("[ads] Vungle started for " + androidAppId);
        Fetch();
    }

    public static void playAd(bool incentivized, string user, int orientation)
    {
        var player = AdPlayer.Instance;
        if (!player.vungleReady || player.showing) { Console.WriteLine("[ads] no Vungle ad ready"); SetPlayable(player.vungleReady); return; }
        SetPlayable(false);
        player.Play("Vungle", true, () =>
        {
            if (player.vungleFinished != null) player.vungleFinished(new AdFinishedEventArgs());
            Fetch();
        });
    }

    private static void Fetch()
    {
        AdPlayer.Instance.After(AdPlayer.FetchTime, () => SetPlayable(true));
    }

    private static void SetPlayable(bool playable)
    {
        var player = AdPlayer.Instance;
        player.vungleReady = playable;
        if (player.vunglePlayable != null) player.vunglePlayable(playable);
    }
}
