/*
 * Checks how missions gain progress, finish, get skipped and describe their goals, first by
 * calling MissionModel directly and then through rounds started by Round.Start. Each test class
 * rebuilds the world in its constructor, so every test begins with mission 1 active and all
 * counters at zero. Activate is shared with RoundMissionTests so both classes pick the active
 * mission the same way. Results are read back through PlayerData, StatsModel, the MissionFinished
 * event and the Play Games scores.
 */
using System.Collections.Generic;
using System.Linq;
using GooglePlayGames;
using TMPro;
using UnityEngine;
using Xunit;

public class MissionTests
{
    /// <summary>
    /// Counts MissionFinished events, so a test can tell whether a mission finished once, twice or
    /// not at all.
    /// </summary>
    private int finished;

    public MissionTests()
    {
        World.Fresh();
        // The listener is added after World.Fresh, so it only counts events raised by the test
        // itself.
        EventControl.i.StartListening("MissionFinished", () => finished++);
    }

    /// <summary>
    /// Sets IsActive on every mission through SetField, true only for the given id, so exactly one
    /// mission stays active even if several were active before.
    /// </summary>
    internal static void Activate(int id)
    {
        foreach (OMission m in AppControl.i.PlayerData.Missions)
            MissionModel.i.SetField("IsActive", m.id == id, m.id);
    }

    /// <summary>
    /// Reads the list by position, so this relies on missions being stored in id order starting at
    /// 1.
    /// </summary>
    private static OMission Mission(int id) => AppControl.i.PlayerData.Missions[id - 1];
    private static float Stat(string field) => (float)StatsModel.i.GetField(field);

    [Fact]
    public void AReachedGoalFinishesTheMissionAndStartsTheNext()
    {
        // Reporting 15 points leaves Progress at 10, so progress is expected to stop at mission
        // 1's goal and not exceed it.
        MissionModel.i.UpdateCurrentMission(OMission.MissionTag.Points, 15, 1, OPlayer.MoveMode.Static);
        Assert.Equal(10f, Mission(1).Progress);

        // Passing true both finishes the mission and moves on to the next one, as the asserts
        // below show.
        MissionModel.i.CheckMissionStatus(true);

        Assert.Equal(1, finished);
        Assert.Equal(1f, Mission(1).Counter);
        Assert.Equal(new[] { 2 }, AppControl.i.PlayerData.Missions.Where(m => m.IsActive).Select(m => m.id));
        Assert.Equal(1f, Stat("MissionCounter"));
        // The missions leaderboard receives the new total of 1, the same value as the
        // MissionCounter stat.
        Assert.Equal(1L, PlayGamesPlatform.Instance.StandInScores[SocialApi.LEADERBOARD_MISSIONS_ID].Last().value);
        Assert.Empty(StandIn.Errors);
    }

    /// <summary>
    /// The rows show a mission counts only its own tag: mission 1 ignores Hit but counts Points
    /// from player 3 in Move mode, mission 4 counts seconds only for player 2, and mission 6 counts
    /// a beaten highscore only in Move mode, adding 1 whatever the amount.
    /// </summary>
    [Theory]
    [InlineData(1, OMission.MissionTag.Hit, 1, OPlayer.MoveMode.Static, 0)]
    [InlineData(1, OMission.MissionTag.Points, 3, OPlayer.MoveMode.Move, 4)]
    [InlineData(4, OMission.MissionTag.SecondsPlayed, 1, OPlayer.MoveMode.Static, 0)]
    [InlineData(4, OMission.MissionTag.SecondsPlayed, 2, OPlayer.MoveMode.Static, 4)]
    [InlineData(6, OMission.MissionTag.BeatHighscore, 1, OPlayer.MoveMode.Static, 0)]
    [InlineData(6, OMission.MissionTag.BeatHighscore, 1, OPlayer.MoveMode.Move, 1)]
    public void ProgressCountsOnlyForTheTagPlayerAndMode(int id, OMission.MissionTag tag, int player, OPlayer.MoveMode mode, float expected)
    {
        Activate(id);
        MissionModel.i.UpdateCurrentMission(tag, 4, player, mode);
        Assert.Equal(expected, Mission(id).Progress);
    }

    [Fact]
    public void AMissionFinishesOnceAndTheNextComesWhenAsked()
    {
        // A Progress of 10 meets mission 1's goal without going through UpdateCurrentMission.
        MissionModel.i.SetField("Progress", 10, 1);
        MissionModel.i.CheckMissionStatus();
        // The second check must not finish the mission again: finished and Counter both stay at 1.
        MissionModel.i.CheckMissionStatus();

        Assert.Equal(1, finished);
        Assert.Equal(1f, Mission(1).Counter);
        // Without the true argument the finished mission stays active and only
        // CurrentMissionFinished is set; the next call with true then hands over mission 2.
        Assert.True(Mission(1).IsActive && (bool)StatsModel.i.GetField("CurrentMissionFinished"));
        Assert.Equal(2, MissionModel.i.CheckMissionStatus(true).mission.id);
    }

    [Fact]
    public void ASkipRaisesTheCountersAndMovesOnExceptOnTheLastMission()
    {
        MissionModel.i.SkipMission();

        Assert.Equal((1f, 1f), (Mission(1).Counter, Mission(1).Skips));
        Assert.Equal((1f, 1f), (Stat("MissionSkips"), Stat("MissionCounter")));
        Assert.True(Mission(2).IsActive);

        // Mission 20 is the last one: skipping it changes neither its Counter nor the MissionSkips
        // and MissionCounter stats, and CreateMission still returns it.
        Activate(20);
        MissionModel.i.SkipMission();
        Assert.Equal(20, MissionModel.i.CreateMission().mission.id);
        Assert.Equal((0f, 1f), (Mission(20).Counter, Stat("MissionSkips")));
        Assert.Equal(1f, Stat("MissionCounter"));
    }

    [Theory]
    [InlineData(1, 2, "Score 20 points in one game (0/20).")]
    [InlineData(4, 0, "Stay 20 seconds in one game with Player 2 (0/20).")]
    [InlineData(5, 0, "Start a game with a perfect hit.")]
    [InlineData(7, 0, "Beat the best of the day (42).")]
    [InlineData(19, 1, "Catch 4.5 pieces within 30 seconds (0/4.5).")]
    public void TheDescriptionShowsTheGrownGoalAndItsValues(int id, float counter, string expected)
    {
        // Mission 7 quotes the daily highscore, so 42 is expected in its description.
        StatsModel.i.SetField("HighscoreDaily", 42);
        MissionModel.i.SetField("Counter", counter, id);
        Activate(id);
        Assert.Equal(expected, MissionModel.i.GetMissionInfo().description);
    }
}

/// <summary>
/// The mission paths of a round, in the example's Level1 as its host plays it.
/// </summary>
public class RoundMissionTests
{
    public RoundMissionTests()
    {
        World.Fresh();
        Scenes.RegisterAll();
    }

    /// <summary>
    /// Activates the mission and makes only the given player active, then starts the round with
    /// Tutorial set to 1 so it begins with play rather than the tutorial.
    /// </summary>
    private static GameControl StartRound(int missionId, int playerId = 1)
    {
        MissionTests.Activate(missionId);
        foreach (OPlayer p in AppControl.i.PlayerData.Players)
            PlayerModel.i.SetField("IsActive", p.id == playerId, p.id);
        SettingsModel.i.SetField("Tutorial", 1);
        return Round.Start();
    }

    [Fact]
    public void SecondsCountOnceAPointIsScored()
    {
        GameControl game = StartRound(4, 2);
        Assert.Equal("0/20", game.CounterText.text);
        // Two seconds without a point leave progress at 0, so the clock is expected to start only
        // with the first scored point.
        StandIn.Run(2);
        Assert.Equal(0f, MissionModel.i.GetMissionInfo().progress);

        Round.CatchAndLand(0.3f);
        // After the catch, three more seconds give progress 3 and the counter text 3/20.
        StandIn.Run(3);

        Assert.Equal(3f, MissionModel.i.GetMissionInfo().progress);
        Assert.Equal("3/20", game.CounterText.text);
        Assert.Empty(StandIn.Errors);
    }

    [Fact]
    public void CatchesCountOnlyWithinTheSeconds()
    {
        GameControl game = StartRound(19);
        // Mission 19's counter text shows seconds against 30, while progress counts catches.
        Assert.Equal("0/30", game.CounterText.text);
        Round.CatchAndLand(0.3f);
        // Running 31 seconds passes the 30-second limit, so the second catch is not counted:
        // progress stays 1, the text stops at 30/30 and turns red.
        StandIn.Run(31);
        Round.CatchAndLand(0.3f);

        Assert.Equal(1f, MissionModel.i.GetMissionInfo().progress);
        Assert.Equal("30/30", game.CounterText.text);
        Assert.Equal(new Color32(255, 0, 0, 255), (Color32)game.CounterText.color);
    }

    [Theory]
    [InlineData(1, 4, 0)]
    [InlineData(2, 0, 1)]
    public void AnUnfinishedGameMissionIsResetAtTheEndOfTheRound(int id, float progress, float expected)
    {
        MissionModel.i.SetField("Progress", progress, id);
        StartRound(id);
        Round.Miss();
        Assert.True(Round.BackInMainMenu());
        Assert.Equal(expected, MissionModel.i.GetMissionInfo().progress);
    }
}
