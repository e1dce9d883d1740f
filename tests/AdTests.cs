/*
 * Plays ads through AdControl after setting each network's static switches, such as readiness, the
 * Unity result, Vungle's watched part and whether AdColony shows its ad. Each test then checks
 * which network played, what the callback received, and that music volume and time scale are
 * restored afterwards. The network order comes from per-OS settings that Order writes, and the
 * slot stepping and AdColony zone keys are tested on their own.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class AdTests
{
    public AdTests()
    {
        World.Fresh();
        Scenes.RegisterAll();
    }

    /// <summary>
    /// Writes settings Adnetwork{os}1 to Adnetwork{os}3 from the first three names, so networks
    /// must hold at least three. For example, Order("Android", "unity", "adc", "vungle") sets
    /// AdnetworkAndroid2 to "adc".
    /// </summary>
    static void Order(string os, params string[] networks)
    {
        for (int slot = 1; slot <= 3; slot++)
            SettingsModel.i.SetField("Adnetwork" + os + slot, networks[slot - 1]);
    }

    [Fact]
    public void ARewardedAdPausesMusicAndTimeWhileItPlays()
    {
        SettingsModel.i.SetField("Music", 0.5f);
        AdControl ad = AdControl.i;
        var during = new List<float>();
        Application.logMessageReceived += (text, stack, type) => { if (text.Contains("stand-in")) during.AddRange(new[] { SoundControl.i.MusicObject.volume, Time.timeScale }); };
        bool? result = null;

        ad.PlayAd(r => result = r);

        Assert.Equal(new[] { "rewardedVideo" }, Advertisement.StandInShown);
        Assert.Equal(new[] { 0f, 0f }, during);
        Assert.Equal(0.5f, SoundControl.i.MusicObject.volume);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(result);
        Assert.Empty(StandIn.Errors);
    }

    [Theory]
    [InlineData(RuntimePlatform.Android, "Android", "IOS")]
    [InlineData(RuntimePlatform.IPhonePlayer, "IOS", "Android")]
    public void TheFirstReadyNetworkInTheOrderOfTheOSPlays(RuntimePlatform platform, string os, string other)
    {
        StandIn.Platform = platform;
        Order(os, "unity", "adc", "vungle");
        Order(other, "vungle", "vungle", "vungle");
        // With Unity ads unready, slot 1 is passed over and adc in slot 2 plays. Vungle's empty
        // play list shows that slot 3 and the other OS's all-vungle order were never used.
        Advertisement.StandInReady = false;

        AdControl.i.PlayAd();

        Assert.Single(AdColony.StandInPlayed);
        Assert.Empty(Vungle.StandInPlays);
        Assert.Equal("adc", AdControl.i.GetCurrentNetwork());
    }

    [Theory]
    [InlineData("unity", "", true)]
    [InlineData("unity", "skipped", false)]
    [InlineData("unity", "failed", false)]
    [InlineData("vungle", "", true)]
    [InlineData("vungle", "partly", false)]
    [InlineData("adc", "", true)]
    [InlineData("adc", "failed", false)]
    [InlineData("vungle", "none ready", false)]
    public void TheCallbackTellsAFullViewFromTheRest(string network, string outcome, bool expected)
    {
        Order("Android", network, network, network);
        AdControl ad = AdControl.i;
        Advertisement.StandInResult = outcome == "skipped" ? ShowResult.Skipped : outcome == "failed" ? ShowResult.Failed : ShowResult.Finished;
        // By Vungle's play code, a part of 0.5 gives TimeWatched 0.5 × 30 = 15 of 30 and
        // IsCompletedView false, which must reach the callback as false.
        Vungle.StandInWatchedPart = outcome == "partly" ? 0.5 : 1;
        AdColony.StandInAdShown = outcome != "failed";
        // "none ready" makes all three networks unready, and the callback must still arrive once,
        // with false.
        Advertisement.StandInReady = Vungle.StandInReady = AdColony.StandInReady = outcome != "none ready";
        var results = new List<bool>();

        ad.PlayAd(results.Add);

        Assert.Equal(new[] { expected }, results);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(1f, SoundControl.i.MusicObject.volume);
    }

    [Fact]
    public void TheNetworkSlotsAreSteppedThroughAndStopAtTheThird()
    {
        Order("Android", "unity", "vungle", "adc");
        AdControl ad = AdControl.i;

        Assert.Equal("unity", ad.GetCurrentNetwork());
        // The first GetNextNetwork returns slot 1, not slot 2. After slot 3 the slot stays on adc
        // instead of wrapping.
        Assert.Equal(new[] { "unity/unity", "vungle/vungle", "adc/adc", "adc/adc" },
            Enumerable.Range(0, 4).Select(n => ad.GetNextNetwork() + "/" + ad.GetCurrentNetwork()));
    }

    [Fact]
    public void AdColonyZonesAreKeptLowerCaseAndTheFirstOfOneKeyStays()
    {
        AdcAds.AddZoneToManager("Bonus", "zone-a", ADCVideoZoneType.V4VC);
        AdcAds.AddZoneToManager("BONUS", "zone-b", ADCVideoZoneType.Interstitial);

        // "videozone1" is already there before the two adds. The keys are lower-cased, so the
        // second add, whose key differs only in case, is dropped, and lookups by any casing find
        // "zone-a".
        Assert.Equal(new[] { "videozone1", "bonus" }, AdcAds.i.videoZones.Keys);
        Assert.Equal("zone-a", AdcAds.GetZoneIdByKey("bOnUs"));
        Assert.Equal(ADCVideoZoneType.V4VC, AdcAds.GetVideoZoneObjectByKey("bonus").zoneType);
    }
}
