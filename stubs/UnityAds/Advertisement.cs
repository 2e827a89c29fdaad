// Stand-in for Unity Ads (UnityEngine.Advertisements). No ad is ready unless a test's own call
// readies one with the result it will report; showing it uses it up.
using System;
using System.Collections.Generic;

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
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        private static readonly Dictionary<string, ShowResult> ready = new Dictionary<string, ShowResult>();

        static Advertisement()
        {
            Host.Resetting += ready.Clear;
        }

        /// <summary>For tests only: readies one ad in the placement, to end with the given result.</summary>
        public static void ReadyForTest(string placementId, ShowResult result) => ready[placementId] = result;

        public static bool IsReady(string placementId) => ready.ContainsKey(placementId);

        public static void Show(string placementId, ShowOptions options)
        {
            ShowResult result = ready.TryGetValue(placementId, out ShowResult r) ? r : ShowResult.Failed;
            ready.Remove(placementId);
            options?.resultCallback?.Invoke(result);
        }
    }
}
