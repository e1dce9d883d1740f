// Stands in for the Unity Ads SDK (UnityEngine.Advertisements). A plain stand-in written for this
// project: no network; after Initialize an ad is ready and Show answers at once through
// ShowOptions.resultCallback.
using System;
using System.Collections.Generic;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        public static bool isInitialized { get; private set; }
        public static bool isSupported => Application.isMobilePlatform;

        // The stand-in's own, host-facing (not the SDK's): whether an initialized SDK has an ad
        // ready, the outcome of the next shows, and the placements shown so far.
        public static bool StandInReady;
        public static ShowResult StandInResult;
        public static readonly List<string> StandInShown = new List<string>();

        static Advertisement() { Clear(); StandIn.Resetting += Clear; }

        static void Clear()
        {
            isInitialized = false;
            StandInReady = true;
            StandInResult = ShowResult.Finished;
            StandInShown.Clear();
        }

        public static void Initialize(string gameId, bool testMode = false)
        {
            isInitialized = true;
            Debug.Log("Unity Ads stand-in: initialized with game id " + gameId + (testMode ? " (test mode)" : ""));
        }

        public static bool IsReady(string placementId = null) => isInitialized && StandInReady;

        public static void Show(string placementId = null, ShowOptions options = null)
        {
            ShowResult result = IsReady(placementId) ? StandInResult : ShowResult.Failed;
            if (result != ShowResult.Failed) StandInShown.Add(placementId);
            Debug.Log("Unity Ads stand-in: " + placementId + " -> " + result);
            if (options != null && options.resultCallback != null) options.resultCallback(result);
        }
    }
}
