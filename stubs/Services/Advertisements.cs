// Stands in for the Unity Ads service (UnityEngine.Advertisements): an ad is always ready and "plays" at once.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions { public Action<ShowResult> resultCallback { get; set; } }

    public static class Advertisement
    {
        // What the next Show answers (for tests); back to Finished after each Show.
        public static ShowResult nextResult = ShowResult.Finished;
        public static bool IsReady(string placementId) { return true; }
        public static void Show(string placementId, ShowOptions options)
        {
            var r = nextResult;
            nextResult = ShowResult.Finished;
            options?.resultCallback?.Invoke(r);
        }
    }
}
