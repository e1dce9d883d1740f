// Stands in for the Vungle Unity plugin (class Vungle, AdFinishedEventArgs). A plain stand-in
// written for this project: no network; after init an ad is available, and playing one raises
// onAdStartedEvent, then onAdFinishedEvent.
using System;
using System.Collections.Generic;
using UnityEngine;

public class AdFinishedEventArgs
{
    public bool IsCompletedView { get; set; }
    public double TimeWatched { get; set; }
    public double TotalDuration { get; set; }
}

public static class Vungle
{
    public static event Action onAdStartedEvent;
    public static event Action<AdFinishedEventArgs> onAdFinishedEvent;

    // The stand-in's own, host-facing (not the SDK's): whether an initialized plugin has an ad,
    // the part of the next ads watched (1 = a completed view, less = partly watched), the ad's
    // length in seconds, the app id init chose, and the options of each ad played.
    public static bool StandInReady;
    public static double StandInWatchedPart;
    public static double StandInAdLength;
    public static string StandInAppId { get; private set; }
    public static readonly List<Dictionary<string, object>> StandInPlays = new List<Dictionary<string, object>>();

    static Vungle() { Clear(); StandIn.Resetting += Clear; }

    static void Clear()
    {
        onAdStartedEvent = null;
        onAdFinishedEvent = null;
        StandInReady = true;
        StandInWatchedPart = 1;
        StandInAdLength = 30;
        StandInAppId = null;
        StandInPlays.Clear();
    }

    public static void init(string androidAppId, string iosAppId, string winAppId = "")
    {
        StandInAppId = Application.platform == RuntimePlatform.IPhonePlayer ? iosAppId : androidAppId;
        Debug.Log("Vungle stand-in: init with app id " + StandInAppId);
    }

    public static bool isAdvertAvailable() => StandInAppId != null && StandInReady;

    public static void onPause() { }

    public static void onResume() { }

    public static void playAdWithOptions(Dictionary<string, object> options)
    {
        if (!isAdvertAvailable()) { Debug.Log("Vungle stand-in: no ad available"); return; }
        StandInPlays.Add(new Dictionary<string, object>(options));
        var args = new AdFinishedEventArgs {
            TotalDuration = StandInAdLength,
            TimeWatched = Math.Min(1, StandInWatchedPart) * StandInAdLength,
            IsCompletedView = StandInWatchedPart >= 1 };
        Debug.Log("Vungle stand-in: ad played, watched " + args.TimeWatched + " of " + args.TotalDuration + " s");
        onAdStartedEvent?.Invoke();
        onAdFinishedEvent?.Invoke(args);
    }
}
