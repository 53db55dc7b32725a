// Stand-in for Unity Ads: after Initialize a zone's ad is ready while no ad shows; Show plays it (see
// AdPlayer) and hands the result to the caller's callback, Failed when no ad was ready.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public bool pause;
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static bool isSupported { get { return Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer; } }
        public static bool allowPrecache { get; set; }

        public static void Initialize(string appId, bool testMode)
        {
            Console.WriteLine("[ads] Unity Ads started for " + appId);
            AdPlayer.Instance.unityStarted = true;
        }

        public static bool IsReady(string zoneId)
        {
            var player = AdPlayer.Existing;
            return player != null && player.unityStarted && !player.showing;
        }

        public static void Show(string zoneId, ShowOptions options)
        {
            if (!IsReady(zoneId))
            {
                Console.WriteLine("[ads] no Unity ad ready for " + zoneId);
                if (options.resultCallback != null) options.resultCallback(ShowResult.Failed);
                return;
            }
            AdPlayer.Instance.Play("Unity " + zoneId, options.pause, () =>
            {
                if (options.resultCallback != null) options.resultCallback(ShowResult.Finished);
            });
        }
    }
}
