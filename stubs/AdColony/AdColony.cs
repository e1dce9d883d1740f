// Stands in for the AdColony Unity plugin (class AdColony, AdColonyAd). A plain stand-in written
// for this project: no network; the zones given to Configure have an ad ready, and showing one
// raises OnVideoStarted, (OnV4VCResult for a reward video,) OnVideoFinished, OnVideoFinishedWithInfo.
using System;
using System.Collections.Generic;
using UnityEngine;

public class AdColonyAd
{
    public string zoneId;
    public bool shown;
    public bool iapEnabled;

    public string toString() => "AdColonyAd(zone " + zoneId + ", shown " + shown + ", iapEnabled " + iapEnabled + ")";
}

public static class AdColony
{
    public static event Action OnVideoStarted;
    public static event Action<bool> OnVideoFinished;
    public static event Action<AdColonyAd> OnVideoFinishedWithInfo;
    public static event Action<bool, string, int> OnV4VCResult;
    public static event Action<bool, string> OnAdAvailabilityChange;

    // The stand-in's own, host-facing (not the SDK's). StandInReady: whether the configured zones
    // have an ad (a change raises OnAdAvailabilityChange for each). StandInAdShown: whether the next
    // ads play through (false: not shown / cut short, and no reward). The reward a V4VC video gives,
    // whether ads carry an in-app purchase, the zones configured, the zone ids played, and the
    // NotifyIAPComplete calls.
    static bool ready;
    public static bool StandInAdShown;
    public static bool StandInIapEnabled;
    public static string StandInRewardName;
    public static int StandInRewardAmount;
    public static readonly List<string> StandInZones = new List<string>();
    public static readonly List<string> StandInPlayed = new List<string>();
    public static readonly List<string> StandInIapNotices = new List<string>();

    public static bool StandInReady
    {
        get => ready;
        set
        {
            if (ready == value) return;
            ready = value;
            foreach (string zone in StandInZones) OnAdAvailabilityChange?.Invoke(value, zone);
        }
    }

    static AdColony() { Clear(); StandIn.Resetting += Clear; }

    static void Clear()
    {
        OnVideoStarted = null;
        OnVideoFinished = null;
        OnVideoFinishedWithInfo = null;
        OnV4VCResult = null;
        OnAdAvailabilityChange = null;
        ready = true;
        StandInAdShown = true;
        StandInIapEnabled = false;
        StandInRewardName = "Credits";
        StandInRewardAmount = 1;
        StandInZones.Clear();
        StandInPlayed.Clear();
        StandInIapNotices.Clear();
    }

    public static void Configure(string appVersion, string appId, params string[] zoneIds)
    {
        StandInZones.AddRange(zoneIds);
        Debug.Log("AdColony stand-in: configured app " + appId + " (" + appVersion + ") with zones " + string.Join(", ", zoneIds));
    }

    public static bool IsVideoAvailable(string zoneId) => ready && StandInZones.Contains(zoneId);

    public static bool IsV4VCAvailable(string zoneId) => IsVideoAvailable(zoneId);

    public static bool ShowVideoAd(string zoneId = null) => Play(zoneId, false);

    public static bool ShowV4VC(bool popupResult, string zoneId = null) => Play(zoneId, true);

    // The offer's pop-up is taken as accepted.
    public static void OfferV4VC(bool popupResult, string zoneId = null) => Play(zoneId, true);

    public static void NotifyIAPComplete(string productId, string transactionId, string currencyCode, double price, int quantity)
    {
        string notice = productId + " " + transactionId + " " + currencyCode + " " + price + " x" + quantity;
        StandInIapNotices.Add(notice);
        Debug.Log("AdColony stand-in: IAP complete " + notice);
    }

    static bool Play(string zoneId, bool reward)
    {
        zoneId = zoneId ?? (StandInZones.Count > 0 ? StandInZones[0] : null);
        if (!IsVideoAvailable(zoneId)) return false;
        bool shown = StandInAdShown;
        StandInPlayed.Add(zoneId);
        Debug.Log("AdColony stand-in: video in zone " + zoneId + (shown ? " shown" : " not shown"));
        OnVideoStarted?.Invoke();
        if (reward) OnV4VCResult?.Invoke(shown, StandInRewardName, shown ? StandInRewardAmount : 0);
        OnVideoFinished?.Invoke(shown);
        OnVideoFinishedWithInfo?.Invoke(new AdColonyAd { zoneId = zoneId, shown = shown, iapEnabled = StandInIapEnabled });
        return true;
    }
}
