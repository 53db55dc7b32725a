// Stand-in for the phone's ad networks (Unity Ads and Vungle): the object that holds their state
// and times what they do. An ad is fetched a short time after its network starts, plays for a few
// seconds of real time and then reports its end; the next one is fetched after it. While one ad
// shows, no other is ready or shown. Kept across scene loads, so a fresh start of the player begins
// with no ads and no listeners.
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Advertisements;

public class AdPlayer : MonoBehaviour
{
    public const float FetchTime = 1f;
    public const float AdLength = 3f;

    private static AdPlayer shared;

    internal bool unityStarted, showing, vungleReady;
    internal Action<bool> vunglePlayable;
    internal Action<AdFinishedEventArgs> vungleFinished;

    internal static AdPlayer Instance
    {
        get
        {
            if (shared == null)
            {
                var go = new GameObject("Ad networks");
                DontDestroyOnLoad(go);
                shared = go.AddComponent<AdPlayer>();
            }
            return shared;
        }
    }

    internal static AdPlayer Existing { get { return shared == null ? null : shared; } }

    internal void After(float seconds, Action done) { StartCoroutine(AfterHelper(seconds, done)); }

    private static IEnumerator AfterHelper(float seconds, Action done)
    {
        yield return new WaitForSecondsRealtime(seconds);
        done();
    }

    /// <summary>Plays an ad, pausing the game if asked, and reports its end.</summary>
    internal void Play(string network, bool pause, Action finished)
    {
        float scale = Time.timeScale;
        if (pause) Time.timeScale = 0f;
        showing = true;
        Console.WriteLine("[ads] " + network + " ad showing");
        After(AdLength, () =>
        {
            showing = false;
            if (pause) Time.timeScale = scale;
            Console.WriteLine("[ads] " + network + " ad finished");
            finished();
        });
    }
}
