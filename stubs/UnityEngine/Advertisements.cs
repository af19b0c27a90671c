// Stand-in for Unity Ads (UnityEngine.Advertisements): ads are "shown" at once; the result comes from env GAME_AD_RESULT.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }
    public enum PlacementState { Ready, NotAvailable }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        static bool initialized;
        internal static void Forget() { initialized = false; }

        public static bool isSupported { get { return true; } }
        public static bool isInitialized { get { return initialized; } }

        public static void Initialize(string gameId, bool testMode = false)
        {
            initialized = true;
            Console.WriteLine("[ads] initialized " + gameId + (testMode ? " (test mode)" : ""));
        }
        public static PlacementState GetPlacementState(string placementId = null) { return initialized ? PlacementState.Ready : PlacementState.NotAvailable; }
        public static bool IsReady(string placementId = null) { return GetPlacementState(placementId) == PlacementState.Ready; }
        /// <summary>Prints the ad and calls back at once with GAME_AD_RESULT (Finished, Skipped or Failed; Finished by default).</summary>
        public static void Show(string placementId, ShowOptions options)
        {
            var result = Enum.TryParse(Environment.GetEnvironmentVariable("GAME_AD_RESULT"), true, out ShowResult r) ? r : ShowResult.Finished;
            if (!initialized) result = ShowResult.Failed;
            Console.WriteLine("[ads] show " + (placementId ?? "video") + " -> " + result);
            options?.resultCallback?.Invoke(result);
        }
    }
}
