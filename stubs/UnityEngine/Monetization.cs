// Stand-in for Unity Ads (UnityEngine.Monetization), an ad service; not the real library. Showing
// an ad prints "[ad] <placement>" and reports the viewer's result at once: Finished, unless a test
// sets ShowAdPlacementContent.result.
using System;

namespace UnityEngine.Monetization
{
    public enum ShowResult
    {
        Finished,
        Skipped,
        Failed
    }

    public static class Monetization
    {
        private static bool initialized;

        public static void Initialize(string gameId, bool testMode)
        {
            initialized = true;
        }

        public static bool IsReady(string placementId)
        {
            return initialized;
        }

        public static PlacementContent GetPlacementContent(string placementId)
        {
            return new ShowAdPlacementContent { placementId = placementId };
        }
    }

    public class PlacementContent
    {
        internal string placementId;
    }

    public class ShowAdPlacementContent : PlacementContent
    {
        public static ShowResult result = ShowResult.Finished;

        public void Show()
        {
            Console.WriteLine("[ad] " + placementId);
        }

        public void Show(Action<ShowResult> callback)
        {
            Show();
            callback(result);
        }
    }
}
