/*
 * Starts the app into the main menu and drives it as the host would, through drags, clicks, key
 * presses and events. The tests read the results from TextMeshPro texts, active children of the
 * list elements, sprite alphas and the list content's x, and compare them with model state such as
 * the active player and each player's move mode. Stats and missions set before Menu() decide what
 * the first menu frames do, for example opening TutorialMove or switching the player. The last two
 * theories call PlayerModel directly without running a scene.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The main menu (character list, Move toggle, mission panel, scores) and the tutorials, in the
/// example's scenes, driven as the host drives them: drags, toggle and button clicks, events.
/// </summary>
public class MenuTests
{
    public MenuTests()
    {
        World.Fresh();
        Scenes.RegisterAll();
    }

    static readonly string[] Elements = { "Element1", "Element2", "Element3" };
    static string Scene => SceneManager.GetActiveScene().name;
    static GameObject Find(string name) => GameObject.Find(name);
    static string Text(string name) => Find(name).GetComponent<TextMeshPro>().text;
    static string Locale(string key) => LocaleModel.i.GetText(key);
    /// <summary>
    /// Whether the element's named child is active; a missing element or child throws instead of
    /// returning false.
    /// </summary>
    static bool Shown(string element, string part) => Find(element).transform.Find(part).gameObject.activeSelf;
    static float Alpha(Transform t) => t.GetComponent<SpriteRenderer>().color.a;
    /// <summary>
    /// Each character slot is 3 units wide, so the list centres player n at (n - 1) × -3.
    /// </summary>
    static float ContentX => Find("Content").transform.localPosition.x;
    static int Active => PlayerModel.i.GetActivePlayer().id;

    /// <summary>Boots (or goes on) until the main menu has run half a second.</summary>
    static void Menu()
    {
        AppControl app = AppControl.i;
        // Stops after 600 steps without failing, so a scene other than MainMenu, such as a
        // tutorial, is left for the caller to check.
        for (int n = 0; n < 600 && Scene != "MainMenu"; n++) StandIn.Step();
        StandIn.Run(0.5f);
    }

    [Fact]
    public void TheCharacterListShowsTheCharactersAndASnapPicksAnUnlockedOne()
    {
        StatsModel.i.SetField("MissionCounter", 3f);
        MissionTests.Activate(4);
        Menu();
        Assert.Equal("Player 1", Text("PlayerName"));
        // With MissionCounter 3, players 1 and 2 are unlocked and 3 is locked. Mission 4 belongs
        // to player 2, whose element shows the mission icon, and the centred first element is
        // scaled to 1.4.
        Assert.Equal(new[] { true, true, false }, Elements.Select(e => Shown(e, "Unlocked")));
        Assert.Equal(new[] { false, false, true }, Elements.Select(e => Shown(e, "Locked")));
        Assert.Equal(new[] { false, true, false }, Elements.Select(e => Shown(e, "MissionIcon")));
        Assert.Equal(1.4f, Find("Element1").transform.localScale.x, 3);

        GameObject list = Find("UnlockableList");
        // A drag of -3.4 snaps to the nearest slot, -3, and player 2 becomes active.
        StandIn.Drag(list, new Vector2(-3.4f, 0));
        StandIn.Run(1f);
        Assert.Equal(-3f, ContentX, 3);
        Assert.Equal(2, Active);
        Assert.Equal("Player 2", Text("PlayerName"));

        // Snapping onto locked player 3 moves the list to -6 but keeps player 2 active, and the
        // name line shows the ab_mission text with %s replaced by 6.
        StandIn.Drag(list, new Vector2(-3f, 0));
        StandIn.Run(1f);
        Assert.Equal(-6f, ContentX, 3);
        Assert.Equal(2, Active);
        Assert.Equal(Locale("ab_mission").Replace("%s", "6"), Text("PlayerName"));

        // The event scrolls the list back to the active player 2 at -3.
        EventControl.i.TriggerEvent("ActivePlayerChanged");
        StandIn.Run(1f);
        Assert.Equal(-3f, ContentX, 3);
        Assert.Empty(StandIn.Errors);
    }

    [Fact]
    public void TheFirstMoveUnlockOpensTheMoveTutorialThenTheMenuShowsTheFingerOnce()
    {
        // A threshold of 3, equal to MissionCounter 3, unlocks Move, so the first menu visit is
        // diverted to TutorialMove.
        AppControl.i.MissionsNeededPlayerMove = 3;
        StatsModel.i.SetField("MissionCounter", 3f);
        Menu();
        Assert.Equal("TutorialMove", Scene);
        Assert.Equal(Locale("tutorial_move"), Text("TutorialText"));

        Round.Click("Start");
        Menu();
        // Start returns to the menu, which shows the finger once; the next visit shows none.
        Assert.NotNull(Find("Finger"));
        AppControl.i.GotoMainMenu();
        StandIn.Step();
        Menu();
        Assert.Equal("MainMenu", Scene);
        Assert.Null(Find("Finger"));
        Assert.Empty(StandIn.Errors);
    }

    [Theory]
    [InlineData(4, 2, OPlayer.MoveMode.Static)]
    [InlineData(6, 1, OPlayer.MoveMode.Move)]
    [InlineData(1, 1, OPlayer.MoveMode.Static)]
    public void TheMenuSwitchesOnceToTheMissionsPlayerAndMode(int mission, int player, OPlayer.MoveMode mode)
    {
        AppControl.i.MissionsNeededPlayerMove = 3;
        StatsModel.i.SetField("MissionCounter", 3f);
        StatsModel.i.SetField("TutorialMoveScene", true);
        StatsModel.i.SetField("TutorialMove", true);
        MissionTests.Activate(mission);
        Menu();
        StandIn.Run(3f);
        // The active mission decides the player and every player's mode: mission 4 gives player 2
        // Static, 6 gives player 1 Move, and 1 gives player 1 Static. The list follows at (player
        // - 1) × -3.
        Assert.Equal(player, Active);
        Assert.Equal((player - 1) * -3f, ContentX, 3);
        Assert.All(AppControl.i.PlayerData.Players, p => Assert.Equal(mode, p.CurrentMode));

        PlayerModel.i.SetActivePlayer(1);
        AppControl.i.PlayerData.Players.ForEach(p => p.CurrentMode = OPlayer.MoveMode.Static);
        AppControl.i.GotoMainMenu();
        StandIn.Step();
        Menu();
        StandIn.Run(3f);
        // After a reset to player 1 Static and a fresh visit, neither player nor mode is switched
        // again.
        Assert.Equal(1, Active);
        Assert.Equal(OPlayer.MoveMode.Static, PlayerModel.i.GetActivePlayer().CurrentMode);
    }

    [Fact]
    public void TheMoveToggleIsRefusedWhileLockedThenSwitchesEveryCharacter()
    {
        Menu();
        Toggle toggle = Find("MoveToggle").GetComponent<Toggle>();
        Transform moveSprite = Find("Element3").transform.Find("SpriteMove"), staticSprite = Find("Element3").transform.Find("SpriteStatic");
        StandIn.Click(toggle);
        StandIn.Run(1f);
        // While Move is locked, the click opens the popup with move_locked, leaves the toggle off
        // and keeps every player Static.
        Assert.Equal(Locale("move_locked"), Find("PopupText").GetComponent<TextMeshProUGUI>().text);
        Assert.False(toggle.isOn);
        Assert.All(AppControl.i.PlayerData.Players, p => Assert.Equal(OPlayer.MoveMode.Static, p.CurrentMode));

        // A threshold of 0 unlocks Move. Each click then flips every player's mode and the move,
        // static and Freeze sprite alphas.
        AppControl.i.MissionsNeededPlayerMove = 0;
        foreach (bool on in new[] { true, false })
        {
            StandIn.Click(toggle);
            StandIn.Run(1f);
            OPlayer.MoveMode mode = on ? OPlayer.MoveMode.Move : OPlayer.MoveMode.Static;
            Assert.All(AppControl.i.PlayerData.Players, p => Assert.Equal(mode, p.CurrentMode));
            Assert.Equal(new[] { on ? 1f : 0f, on ? 0f : 1f, on ? 0f : 1f }, new[] { Alpha(moveSprite), Alpha(staticSprite), Alpha(Find("Freeze").transform) });
        }
        Assert.Empty(StandIn.Errors);
    }

    static string[] Panel() => new[] { "MissionTitle", "MissionDesc", "MissionProgress" }.Select(Text).ToArray();

    [Fact]
    public void TheMenuShowsTheScoresAndTheMissionAndFollowsMissionEvents()
    {
        StatsModel.i.SetField("HighscoreStatic", 12f);
        StatsModel.i.SetField("HighscoreMove", 34f);
        StatsModel.i.SetField("LatestScore", 5f);
        Menu();
        // Tagesscore shows HighscoreStatic, Highscore shows HighscoreMove and Punktzahl shows
        // LatestScore.
        Assert.Equal(new[] { "12", "34", "5" }, new[] { "Tagesscore", "Highscore", "Punktzahl" }.Select(Text));
        Assert.Equal(new[] { "Mission 1", "Score 10 points in one game (0/10).", "0/10" }, Panel());

        // Progress 4 updates the panel at once; progress 10 followed by CheckMissionStatus(true)
        // moves it on to mission 2.
        MissionModel.i.UpdateCurrentMission(OMission.MissionTag.Points, 4, 1, OPlayer.MoveMode.Static);
        Assert.Equal(new[] { "Mission 1", "Score 10 points in one game (4/10).", "4/10" }, Panel());
        MissionModel.i.SetField("Progress", 10, 1);
        MissionModel.i.CheckMissionStatus(true);
        Assert.Equal(new[] { "Mission 2", "Play 3 games (0/3).", "0/3" }, Panel());

        MissionTests.Activate(6);
        EventControl.i.TriggerEvent("MissionUpdated");
        // Mission 6 is a Move mission, so MissionUpdated puts the Move locale text before the
        // title.
        Assert.Equal(Locale("Move") + " Mission 2", Text("MissionTitle"));
        Assert.Empty(StandIn.Errors);
    }

    [Fact]
    public void InARoundTheMissionPanelSlidesInAndAwayOnTheFirstJump()
    {
        SettingsModel.i.SetField("Tutorial", 1, 1);
        Round.Start();
        Transform panel = Find("MissionPanel").transform;
        Assert.Equal("Mission 1", Text("MissionTitle"));
        StandIn.Run(1.2f);
        // The panel slides up to y -5 within 1.2 s, and the first Fire1 press sends it down to -7.
        Assert.Equal(-5f, panel.position.y, 3);

        StandIn.Press("Fire1");
        StandIn.Run(1f);
        Assert.Equal(-7f, panel.position.y, 3);
        Assert.Empty(StandIn.Errors);
    }

    [Fact]
    public void TheTutorialPagesStopAtTheEndsAndStartSavesItAndOpensTheLevel()
    {
        Menu();
        Round.Click("Play");
        StandIn.Run(1f);
        Assert.Equal("Tutorial", Scene);
        Assert.Equal(Locale("tutorial_0"), Text("TutorialText"));
        Assert.False(Round.Click("Prev"));
        Assert.Null(Find("Start"));
        // Each page turn gets 1.1 s before the next check.
        for (int page = 1; page <= 2; page++) { Assert.True(Round.Click("Next")); StandIn.Run(1.1f); }
        Assert.Equal(Locale("tutorial_2"), Text("TutorialText"));
        // Next on the last page and Prev on the first return false. Start exists only on the last
        // page; it loads Level1 and saves Tutorial as 1, which survives a Restart.
        Assert.False(Round.Click("Next"));
        Assert.True(Round.Click("Prev"));
        StandIn.Run(1.1f);
        Assert.Equal(Locale("tutorial_1"), Text("TutorialText"));
        Assert.Null(Find("Start"));
        Round.Click("Next");
        StandIn.Run(1.1f);

        Assert.True(Round.Click("Start"));
        StandIn.Step();
        Assert.Equal("Level1", Scene);
        Assert.Empty(StandIn.Errors);
        World.Restart();
        Assert.Equal(1, (int)SettingsModel.i.GetField("Tutorial", 1));
    }

    [Theory]
    [InlineData(2f, false, 2)]
    [InlineData(3f, true, 3)]
    [InlineData(6f, true, 0)]
    public void AThresholdEqualToTheCounterUnlocksAndTheNextUnlockableIsTheLowestAbove(float counter, bool secondUnlocked, int next)
    {
        StatsModel.i.SetField("MissionCounter", counter);
        Assert.Equal(secondUnlocked, PlayerModel.i.IsPlayerUnlocked(2));
        // A threshold equal to the counter unlocks. GetNextUnlockable gives the lowest locked
        // threshold above the counter: player 2 at counter 2, player 3 at 3, and none at 6, which
        // the ?? turns into 0.
        Assert.Equal(next, PlayerModel.i.GetNextUnlockable()?.id ?? 0);
    }

    [Theory]
    [InlineData(3, false, 1)]
    [InlineData(9, false, 1)]
    [InlineData(2, true, 2)]
    public void SetActivePlayerRefusesALockedOrUnknownPlayerAndKeepsOneActive(int id, bool taken, int active)
    {
        StatsModel.i.SetField("MissionCounter", 3f);
        // Player 3 is locked and 9 does not exist, so both are refused and player 1 stays the only
        // active one; player 2 is accepted and replaces it.
        Assert.Equal(taken, PlayerModel.i.SetActivePlayer(id));
        Assert.Equal(new[] { active }, AppControl.i.PlayerData.Players.Where(p => p.IsActive).Select(p => p.id));
    }
}
