// Stand-in for Unity Ads (UnityEngine.Advertisements): no ad network is reached. A rewarded ad is ready a short
// while after it starts loading; showing it prints a line and reports it watched to the end. The setting
// ADS_NO_FILL (or a test setting noFill) makes it have none.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static bool noFill = !string.IsNullOrEmpty(Environment.GetEnvironmentVariable("ADS_NO_FILL"));
        public static bool isInitialized;
        static float readyAt;

        public static void Initialize(string gameId)
        {
            isInitialized = true;
            readyAt = Time.realtimeSinceStartup + 2;
        }

        public static bool IsReady(string placementId) => isInitialized && !noFill && Time.realtimeSinceStartup >= readyAt;

        public static void Show(string placementId, ShowOptions options)
        {
            bool ready = IsReady(placementId);
            if (ready)
            {
                Console.WriteLine("ads: " + placementId + " watched to the end");
                readyAt = Time.realtimeSinceStartup + 2;
            }
            options.resultCallback(ready ? ShowResult.Finished : ShowResult.Failed);
        }
    }
}
