/*
 * Tests the Play Games and tracking side: the scores and achievement progress that missions
 * report, sign-in on first use of SocialApi, the board and achievement screens, and the
 * MobileAppTracking calls made on the first start. Calls are read back from what
 * PlayGamesPlatform.Instance and MATBinding record, along with the log messages collected in the
 * constructor.
 */
using System.Collections.Generic;
using System.Linq;
using GooglePlayGames;
using MATSDK;
using UnityEngine;
using Xunit;

public class PlayGamesTests
{
    private readonly List<string> logs = new List<string>();

    public PlayGamesTests()
    {
        World.Fresh();
        Application.logMessageReceived += (text, stack, type) => logs.Add(text);
    }

    [Fact]
    public void MissionsAreReportedOnTheBoardAndOnlyFinishedOnesAsAchievements()
    {
        PlayGamesPlatform games = PlayGamesPlatform.Instance;

        // A skip reports no achievement progress; the later CreateMission brings progress for all
        // three mission achievements.
        MissionModel.i.SkipMission();
        Assert.Empty(games.StandInProgress);
        MissionModel.i.CreateMission();

        // The missions board is expected to receive two scores, 1 and then 2, across the skip and
        // the creation.
        Assert.Equal(new long[] { 1, 2 }, games.StandInScores[SocialApi.LEADERBOARD_MISSIONS_ID].Select(s => s.value));
        Assert.Equal(new Dictionary<string, double> { [SocialApi.ACHIEVEMENT_MISSION10] = 10, [SocialApi.ACHIEVEMENT_MISSION25] = 4, [SocialApi.ACHIEVEMENT_MISSION50] = 2 },
            games.StandInProgress);
        Assert.Empty(StandIn.Errors);
    }

    [Fact]
    public void TheFirstUseSignsInAndLoadsTheAchievements()
    {
        // Reading SocialApi.i is what triggers activation and sign-in; the local itself is not
        // used again.
        SocialApi api = SocialApi.i;

        Assert.Same(PlayGamesPlatform.Instance, Social.Active);
        Assert.True(Social.localUser.authenticated);
        Assert.Contains("Error: no achievements found", logs);
    }

    [Fact]
    public void BoardsAndAchievementsAreShownScoresLoadedAndAchievementsReset()
    {
        SocialApi api = SocialApi.i;
        // Progress is reported first so that ResetAchievements has something to clear.
        api.ReportAchievementProgress(SocialApi.ACHIEVEMENT_CHAIN2, 50);

        api.ShowLeaderboard();
        api.ShowAchievements();
        api.ShowLeaderboardByID(SocialApi.LEADERBOARD_MOVE_ID);
        api.LoadScores();
        api.ResetAchievements();

        // The screens are recorded in call order, and the board opened by id is named with that
        // id.
        Assert.Equal(new[] { "leaderboards", "achievements", "leaderboard " + SocialApi.LEADERBOARD_MOVE_ID }, PlayGamesPlatform.Instance.StandInShown);
        Assert.Contains(logs, l => l.StartsWith("PlayGamesPlatform stand-in: scores of"));
        Assert.Empty(PlayGamesPlatform.Instance.StandInProgress);
    }

}

public class TrackingTests
{
    public TrackingTests()
    {
        World.Fresh();
    }

    [Theory]
    [InlineData(AppControl.Environment.dev)]
    [InlineData(AppControl.Environment.live)]
    public void TheFirstStartSetsTrackingUpAndMeasuresOneSession(AppControl.Environment env)
    {
        // The prefab is registered under its resource path before AppControl.i is first read, so
        // the instance is built from a prefab with the chosen environment.
        GameObject prefab = World.AppControlPrefab();
        prefab.GetComponent<AppControl>().env = env;
        StandIn.RegisterAsset("Prefabs/Controls/AppControl", prefab);

        AppControl app = AppControl.i;
        // Two frames give the startup code time to make all of its tracking calls.
        StandIn.RunFrames(2);

        var expected = new List<string> { "Init(" + MobileAppTracking.MAT_ADVERTISER_ID + ", " + MobileAppTracking.MAT_CONVERSION_KEY + ")",
            "SetPackageName(" + MobileAppTracking.MAT_PACKAGE_NAME + ")", "CheckForDeferredDeeplink()", "AutomateIapEventMeasurement(True)" };
        // Only dev adds debug mode and duplicate events, between the IAP measurement and the
        // currency code.
        if (env == AppControl.Environment.dev)
            expected.AddRange(new[] { "SetDebugMode(True)", "SetAllowDuplicates(True)" });
        expected.AddRange(new[] { "SetCurrencyCode(EUR)", "MeasureSession()" });
        Assert.Equal(expected, MATBinding.StandInCalls);
        Assert.Empty(StandIn.Errors);
    }
}
