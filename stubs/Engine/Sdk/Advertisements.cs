// Stand-in for Unity Ads (UnityEngine.Advertisements), written for Play2StayRunner.
// The ad is a blank placeholder: once initialized, every placement is ready and Show reports Finished at once.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        [Flags]
        public enum DebugLevel
        {
            NONE = 0,
            ERROR = 1,
            WARNING = 2,
            INFO = 4,
            DEBUG = 8
        }

        public static DebugLevel debugLevel { get; set; }

        public static bool isInitialized { get; private set; }

        public static void Initialize(string gameId)
        {
            // gameId is ignored and this is immediate; Unity Ads initializes asynchronously.
            isInitialized = true;
        }

        public static bool IsReady(string placementId)
        {
            return isInitialized;
        }

        public static void Show(string placementId, ShowOptions options)
        {
            Debug.Log("Advertisement: blank placeholder for " + placementId);
            if (options.resultCallback != null)
                options.resultCallback(IsReady(placementId) ? ShowResult.Finished : ShowResult.Failed);
        }
    }
}
