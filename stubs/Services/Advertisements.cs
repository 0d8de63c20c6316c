// Stands in for the Unity Ads service (UnityEngine.Advertisements): an ad is ready unless a test
// says not, and "plays" at once.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions { public Action<ShowResult> resultCallback { get; set; } }

    public static class Advertisement
    {
        // What the next Show answers (for tests); back to Finished after each Show.
        public static ShowResult nextResult = ShowResult.Finished;
        // Whether an ad is ready (for tests).
        public static bool ready = true;
        public static bool IsReady(string placementId) { return ready; }
        public static void Show(string placementId, ShowOptions options)
        {
            var r = nextResult;
            nextResult = ShowResult.Finished;
            options?.resultCallback?.Invoke(r);
        }
    }
}
