/*
 * Plays whole rounds of Level1 through Round and StandIn, checking scoring, chains, pauses,
 * deaths, piece timing and what is saved when a round ends. Begin gets past the tutorial, can fill
 * the spawn pot and can replace the level's first piece by re-registering the scene. Scores and
 * stats are read from the GameControl, StatsModel, LevelStatsModel and the Play Games scores after
 * the round returns to the main menu.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Rounds as the example's host plays them (example/Round.cs): Fire1, the ball's contact with the
/// piece at an offset, the landing, a piece rising to the top border.
/// </summary>
public class RoundTests
{
    public RoundTests()
    {
        World.Fresh();
        Scenes.RegisterAll();
    }

    /// <summary>
    /// Reads the stat of entry 1.
    /// </summary>
    static float Stat(string field) => (float)StatsModel.i.GetField(field, 1);
    static string Scene => SceneManager.GetActiveScene().name;

    /// <summary>
    /// Builds a pot of one entry with Hits 0, which holds the given pieces.
    /// </summary>
    static List<HardSpawn> Pot(params GameObject[] pieces)
    {
        return new List<HardSpawn> { new HardSpawn { Hits = 0, Collectables = pieces.ToList() } };
    }

    /// <summary>Past the tutorial, with the level's first piece and the spawn pot given.</summary>
    static GameControl Begin(GameObject first = null, params GameObject[] pot)
    {
        SettingsModel.i.SetField("Tutorial", 1, 1);
        if (pot.Length > 0) AppControl.i.HardSpawns = Pot(pot);
        // The scene is registered again so the first piece is set once Level1 has loaded, before
        // play starts.
        if (first != null)
            StandIn.RegisterScene("Level1", () => { Scenes.Level1(); UnityEngine.Object.FindObjectOfType<GameControl>().StartCollectable = first; });
        return Round.Start();
    }

    static void Catches(params float[] offsets)
    {
        foreach (float x in offsets) Round.CatchAndLand(x);
    }

    [Fact]
    public void AStaticRoundEndsInTheMainMenuWithItsScoreAndStatsSaved()
    {
        // A perfect first catch scores 5 and the plain catch at 0.3 adds 1, giving the 6 checked
        // below.
        AppControl.i.HardSpawns = Pot(Scenes.Geschenk);
        Round.Start();
        // Tutorial reads 1 after a round started without setting it.
        Assert.Equal(1, (int)SettingsModel.i.GetField("Tutorial", 1));

        Catches(0f, 0.3f);
        Round.Miss();

        Assert.True(Round.BackInMainMenu());
        Assert.Equal(6L, PlayGamesPlatform.Instance.StandInScores[SocialApi.LEADERBOARD_ID].Last().value);
        Assert.Empty(StandIn.Errors);
        // The restart shows that the latest score, static highscore, perfect hits and games played
        // were all saved.
        World.Restart();
        Assert.Equal(new[] { 6f, 6f, 1f, 1f }, new[] { "LatestScore", "HighscoreStatic", "PerfectHits", "GamesPlayed" }.Select(Stat));
    }

    [Fact]
    public void AMoveRoundHasBlocksAndIsSteeredByTheKeys()
    {
        StandIn.DeviceType = DeviceType.Desktop;
        // Needing zero missions lets player 1 use Move mode straight away.
        AppControl.i.MissionsNeededPlayerMove = 0;
        PlayerModel.i.SetField("CurrentMode", OPlayer.MoveMode.Move, 1);
        GameControl game = Begin(null, Scenes.Geschenk);
        Assert.NotNull(GameObject.FindWithTag("Blocks"));
        Assert.False(game.Hindernis.gameObject.activeSelf);

        Rigidbody2D body = Round.Ball.GetComponent<Rigidbody2D>();
        StandIn.HoldKey(KeyCode.D, true);
        // Holding D drives the ball right and A drives it left; keys are released so they do not
        // carry into the catches.
        StandIn.Run(0.2f);
        Assert.True(body.velocity.x > 0);
        StandIn.HoldKey(KeyCode.D, false);
        StandIn.HoldKey(KeyCode.A, true);
        StandIn.Run(0.5f);
        Assert.True(body.velocity.x < 0);
        StandIn.HoldKey(KeyCode.A, false);

        Catches(0f);
        Round.Miss();
        Assert.True(Round.BackInMainMenu());
        // The 5 from a perfect first catch goes to the Move highscore, not the static one.
        Assert.Equal(5f, Stat("HighscoreMove"));
        Assert.Equal(0f, Stat("HighscoreStatic"));
        Assert.Empty(StandIn.Errors);
    }

    [Fact]
    public void TheLevelStatsOfARoundAreTheActivePlayers()
    {
        // Player 1 keeps 10 while the round's 5 goes to player 2, whose FreezePlayed rises from 3
        // to 4.
        LevelStatsModel.i.SetField("Highscore", 10f, 1);
        LevelStatsModel.i.SetField("FreezePlayed", 3f, 2);
        PlayerModel.i.SetField("IsActive", false, 1);
        PlayerModel.i.SetField("IsActive", true, 2);
        Begin(null, Scenes.Geschenk);
        Catches(0f);
        Round.Miss();

        Assert.True(Round.BackInMainMenu());
        Assert.Equal(new[] { 10f, 5f, 4f }, new[] { ("Highscore", 1), ("Highscore", 2), ("FreezePlayed", 2) }.Select(f => (float)LevelStatsModel.i.GetField(f.Item1, f.Item2)));
    }

    [Fact]
    public void WithoutAStartPieceTheFirstPieceComesFromThePot()
    {
        // With no start piece the first one must come from the pot.
        StandIn.RegisterScene("Level1", () => { Scenes.Level1(); UnityEngine.Object.FindObjectOfType<GameControl>().StartCollectable = null; });
        Begin(null, Scenes.Normal);
        Assert.NotNull(Round.Piece());
        Assert.Empty(StandIn.Errors);
    }

    [Fact]
    public void CancelPausesAndResumesAndLosingFocusPauses()
    {
        GameControl game = Begin();

        StandIn.Press("Cancel");
        // A step is needed for the press to be handled; the step before the second press keeps the
        // two presses in separate frames.
        StandIn.Step();
        Assert.Equal(0f, Time.timeScale);
        Assert.True(game.pauseCanvas.gameObject.activeSelf);
        Assert.False(game.gameCanvas.gameObject.activeSelf);

        StandIn.Step();
        StandIn.Press("Cancel");
        StandIn.Step();
        Assert.Equal(1f, Time.timeScale);
        Assert.False(game.pauseCanvas.gameObject.activeSelf);
        Assert.True(game.gameCanvas.gameObject.activeSelf);

        // Losing focus must pause the same way Cancel does.
        StandIn.Focus(false);
        StandIn.Step();
        Assert.Equal(0f, Time.timeScale);
        Assert.True(game.pauseCanvas.gameObject.activeSelf);
        Assert.Empty(StandIn.Errors);
    }

    [Fact]
    public void TheMenuButtonOfThePauseScreenOpensTheMainMenuRunning()
    {
        Begin();
        StandIn.Press("Cancel");
        StandIn.Step();
        Assert.Equal(0f, Time.timeScale);

        Round.Click("Menu");
        Assert.True(Round.BackInMainMenu());
        // Leaving through the menu button must restore normal time, not keep the paused scale.
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void PauseGamePausedTwiceResumesToTheScaleBeforeTheFirstPause()
    {
        Begin();
        PauseGame pause = new GameObject("Pause").AddComponent<PauseGame>();
        Time.timeScale = 0.5f;
        pause.Pause();
        // The second Pause must not save the scale 0 over the 0.5 kept by the first.
        pause.Pause();
        pause.Resume();
        Assert.Equal(0.5f, Time.timeScale);
    }

    /// <summary>Every piece is worth 1, a perfect hit 1 more, plus the chain's multiplier (+0, +1,
    /// ...) and 3 for a perfect first catch.</summary>
    [Theory]
    [InlineData(true, "0", 0.3f, 5f)]
    [InlineData(true, "0.095", 0.3f, 5f)]
    [InlineData(true, "-0.095", 0.3f, 5f)]
    [InlineData(true, "0.105", 0.3f, 1f)]
    [InlineData(true, "0", -0.3f, 1f)]
    [InlineData(false, "0", 0.3f, 1f)]
    [InlineData(true, "0 0 0", 0.3f, 12f)]
    [InlineData(true, "0.3 0", 0.3f, 3f)]
    [InlineData(true, "0 0.3 0", 0.3f, 8f)]
    public void APerfectHitIsACentredCatchOfAGiftFromBelow(bool gift, string offsets, float y, float score)
    {
        GameControl game = Begin(gift ? Scenes.Geschenk : Scenes.Normal, Scenes.Geschenk);

        foreach (string x in offsets.Split(' '))
        {
            // The invariant culture keeps the offset strings parsing the same under any system
            // locale.
            Round.Catch(float.Parse(x, System.Globalization.CultureInfo.InvariantCulture), y);
            Round.Land();
        }

        Assert.Equal(score, game.score);
    }

    [Theory]
    [InlineData(0f, 0f, 0f, 0.3f, 0f, 0.3f)]
    [InlineData(0f, 0f, 0f)]
    public void TheLongestChainIsKeptWhenAChainBreaksOrTheRoundEnds(params float[] offsets)
    {
        Begin(null, Scenes.Geschenk);
        Catches(offsets);
        Round.Miss();
        Assert.True(Round.BackInMainMenu());

        Dictionary<string, double> progress = PlayGamesPlatform.Instance.StandInProgress;
        Assert.True(progress.ContainsKey(SocialApi.ACHIEVEMENT_CHAIN3));
        Assert.False(progress.ContainsKey(SocialApi.ACHIEVEMENT_CHAIN4));
    }

    [Fact]
    public void TheBeatenTextsShowOnceWhenTheScorePassesThem()
    {
        // The score passes the highscore of 4 at the first catch and the daily best of 6 at the
        // second.
        StatsModel.i.SetField("HighscoreStatic", 4f);
        StatsModel.i.SetField("HighscoreDailyStatic", 6f);
        GameControl game = Begin(null, Scenes.Geschenk);

        // the score goes 5, 8, 12; the line is blanked after each catch to see what each one shows
        string[] shown = new[] { 0f, 0f, 0f }.Select(x =>
        {
            Round.CatchAndLand(x);
            string text = game.scoreUpdate.DescText.text;
            game.scoreUpdate.DescText.text = "";
            return text;
        }).ToArray();

        Assert.Equal(new[] { LocaleModel.i.GetText("Highscore"), LocaleModel.i.GetText("Tagesbestleistung"), "" }, shown);
    }

    [Fact]
    public void TheNextPieceWaitsAfterPerfectHitsAndAfterAHardPiece()
    {
        Begin(null);
        // The pot is replaced after the round has started, so the pieces that follow come from it.
        AppControl.i.HardSpawns = Pot(Scenes.Geschenk);
        AppControl.i.HardSpawns.Add(new HardSpawn { Hits = 3, Collectables = new List<GameObject> { Scenes.Hard } });
        AppControl.i.HardSpawns.Add(new HardSpawn { Hits = 4, Collectables = new List<GameObject> { Scenes.Geschenk } });

        List<float> waits = new List<float>();
        foreach (float x in new[] { 0f, 0f, 0.3f, 0.3f })
        {
            Round.CatchAndLand(x);
            float landed = Time.time;
            Round.Piece();
            waits.Add(Time.time - landed);
        }

        // first perfect hit, a chain, a plain catch (then the warning before a hard piece), a hard piece
        float[] expected = { 0.7f, 1.2f, 1f, 1.3f };
        for (int n = 0; n < expected.Length; n++)
            Assert.InRange(waits[n], expected[n] - 0.01f, expected[n] + 0.06f);
    }

    [Theory]
    [InlineData("Stachel", false, true)]
    [InlineData("TopBorder", false, true)]
    [InlineData("TopBorder", true, false)]
    public void TheBallDiesOnSpikesAndOnTheBorderUnlessItCaughtAPiece(string tag, bool caught, bool dies)
    {
        Begin(null, Scenes.Geschenk);
        if (caught)
        {
            Round.Catch(0.3f);
        }
        else
        {
            Round.Piece();
            // Without a catch the ball is launched by Fire1 and needs a step to leave.
            StandIn.Press("Fire1");
            StandIn.Step();
        }

        Player ball = Round.Ball;
        GameObject other = GameObject.FindWithTag(tag);
        if (tag == "TopBorder")
            StandIn.Trigger(ball.gameObject, other);
        else
            StandIn.Collide(ball.gameObject, other, ball.transform.position);
        // One second gives the death, or the survival, time to take effect before the asserts.
        StandIn.Run(1f);

        if (dies)
        {
            Assert.True(Round.BackInMainMenu());
            Assert.Equal(1f, Stat("GamesPlayed"));
        }
        else
        {
            Assert.Equal("Level1", Scene);
            Assert.True(ball.sprite.gameObject.activeSelf);
            // Surviving the top border with a piece shows the Streifschuss text.
            Assert.Equal(LocaleModel.i.GetText("Streifschuss"), Round.Game.PerfectHitText.Text2.text);
        }
        Assert.Empty(StandIn.Errors);
    }

    [Fact]
    public void AFinishedMissionsBannerShowsBeforeGameOver()
    {
        GameControl game = Begin(null, Scenes.Geschenk);
        // Three centred catches reach 12 points, past mission 1's goal of 10, so the banner comes
        // up after the miss.
        Catches(0f, 0f, 0f);
        Round.Miss();

        ShowFinishedMission banner = game.MissionFinish;
        // Steps up to 600 frames until the banner shows; the game is not counted as played while
        // the banner is up.
        for (int n = 0; n < 600 && !banner.gameObject.activeSelf; n++) StandIn.Step();
        Assert.True(banner.gameObject.activeSelf);
        Assert.Equal(LocaleModel.i.GetText("MissionFinishTitle"), banner.Title.text);
        Assert.Equal("Level1", Scene);
        Assert.Equal(0f, Stat("GamesPlayed"));

        Assert.True(Round.BackInMainMenu());
        Assert.Equal(1f, Stat("GamesPlayed"));
        Assert.Empty(StandIn.Errors);
    }
}
