/*
 * Covers the data models: redeem codes created at mission milestones and their check character,
 * localized texts and language switching, and the typed fields that every model reads, writes and
 * serializes to JSON. Each class resets the world in its constructor. Some results are only
 * visible in log messages, so those tests collect Application.logMessageReceived and inspect the
 * text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SimpleJSON;
using UnityEngine;
using Xunit;

public class RedeemCodeTests
{
    private List<string> logs = new List<string>();

    public RedeemCodeTests()
    {
        World.Fresh();
        Application.logMessageReceived += (text, stack, type) => logs.Add(text);
    }

    /// <summary>
    /// CheckCode reports only through the log, so the verdict is taken as the third space-separated
    /// word of the newest message; a change to that message's layout would break these tests.
    /// </summary>
    private string Check(string code)
    {
        RedeemCodeModel.i.CheckCode(code);
        return logs.Last().Split(' ')[2];
    }

    [Fact]
    public void TheFifthMissionStoresAValidCode()
    {
        // With four missions counted, creating the next one makes the fifth, which stores a
        // 10-character code under redeem id 5.
        StatsModel.i.SetField("MissionCounter", 4);
        MissionModel.i.CreateMission();

        string code = (string)RedeemCodeModel.i.GetField("RedeemCode", 5);
        Assert.Equal(10, code.Length);
        Assert.Equal("valid", Check(code));
        Assert.Empty(StandIn.Errors);
    }

    [Theory]
    [InlineData(16, 2, 15)]
    [InlineData(114, 0, 115)]
    [InlineData(5, 0, 0)]
    public void OnlyMilestoneTotalsWithoutSkipsGetACode(float counter, float skips, int id)
    {
        StatsModel.i.SetField("MissionCounter", counter);
        StatsModel.i.SetField("MissionSkips", skips);
        MissionModel.i.CreateMission();

        Assert.Equal(id == 0 ? new int[0] : new[] { id }, AppControl.i.PlayerData.RedeemCodes.Where(r => r.RedeemCode != "").Select(r => r.id));
    }

    [Fact]
    public void AChangedCheckCharacterMakesTheCodeInvalid()
    {
        for (int seed = 0; seed < 20; seed++)
        {
            // Seeding Unity's random generator makes each generated code repeatable, so a failing
            // seed can be rerun.
            UnityEngine.Random.InitState(seed);
            string code = RedeemCodeModel.i.GenerateRedeemCode(35);
            Assert.Equal("valid", Check(code));
            // Only the third character is changed, to a different digit, and that alone must turn
            // the verdict to invalid.
            Assert.Equal("invalid", Check(code.Substring(0, 2) + (code[2] == '1' ? '2' : '1') + code.Substring(3)));
        }
    }
}

public class TextTests
{
    public TextTests()
    {
        World.Fresh();
    }

    [Theory]
    [InlineData(SystemLanguage.German, "German", "Mission erfüllt")]
    [InlineData(SystemLanguage.French, "English", "Mission accomplished")]
    public void AnEmptySettingTakesTheSystemLanguage(SystemLanguage system, string setting, string text)
    {
        StandIn.Language = system;
        Assert.Equal(text, LocaleModel.i.GetText("MissionFinishTitle"));
        Assert.Equal(setting, SettingsModel.i.GetField("Language"));
        // A missing key returns its name with the current language code in brackets and a fixed
        // notice, not an exception or null.
        Assert.Equal("nokey[" + LocaleModel.i.Language + "] No Text defined", LocaleModel.i.GetText("nokey"));
        Assert.Empty(StandIn.Errors);
    }

    [Fact]
    public void AKeyTwiceInTheFileGivesTheWarning()
    {
        // The registered asset takes the place of the localization file; key a appears twice in
        // it.
        StandIn.RegisterAsset("Data/Localization", new TextAsset("<?xml version=\"1.0\"?><Sheet><TextKey name=\"a\"><EN>A</EN></TextKey>"
            + "<TextKey name=\"b\"><EN>B</EN></TextKey><TextKey name=\"a\"><EN>A2</EN></TextKey></Sheet>"));
        // A key found twice returns a warning in place of its text, while other keys in the same
        // file still load.
        Assert.Equal("a has been found multiple times in the XML allowed only once!", LocaleModel.i.GetText("a"));
        Assert.Equal("B", LocaleModel.i.GetText("b"));
    }

    [Fact]
    public void SettingTheLanguageReloadsTheTextsAndAnUnsupportedOneLoadsTheDefault()
    {
        int changed = 0;
        LocaleModel locale = LocaleModel.i;
        EventControl.i.StartListening("LanguageChanged", () => changed++);

        // French is not supported, so the setter loads English, reports EN as the code and still
        // raises LanguageChanged.
        locale.Language = "French";
        Assert.Equal((1, "EN", "English"), (changed, locale.Language, SettingsModel.i.GetField("Language")));

        locale.Language = "German";
        Assert.Equal((2, "DE", "German"), (changed, locale.Language, SettingsModel.i.GetField("Language")));
        Assert.Equal("Mission erfüllt", locale.GetText("MissionFinishTitle"));
    }
}

public class StatsModelTests
{
    public StatsModelTests()
    {
        World.Fresh();
    }

    [Fact]
    public void FieldsAreWrittenOnTheirEntryAndComeBackThroughJSON()
    {
        // Each value is passed in a different type from the field it lands in, so SetField is
        // expected to convert it: "True" becomes a bool, "3" and 2.0 become floats, and 1f becomes
        // an int.
        StatsModel.i.SetField("Highscore", 12);
        StatsModel.i.SetField("CurrentMissionFinished", "True");
        LevelStatsModel.i.SetField("GamesPlayed", "3", 2);
        SettingsModel.i.SetField("Premium", 1f);
        PlayerModel.i.SetField("CurrentMode", OPlayer.MoveMode.Move, 3);
        MissionModel.i.SetField("Skips", 2.0, 3);
        RedeemCodeModel.i.SetField("RedeemCode", "ABC", 15);

        Assert.Equal(12f, StatsModel.i.GetField("Highscore"));
        // Only the entry with id 2 is written; player 1's GamesPlayed stays 0.
        Assert.Equal((3f, 0f), (LevelStatsModel.i.GetField("GamesPlayed", 2), LevelStatsModel.i.GetField("GamesPlayed", 1)));
        Assert.Equal(1, SettingsModel.i.GetField("Premium"));
        Assert.Equal(OPlayer.MoveMode.Move, PlayerModel.i.GetField("CurrentMode", 3));
        Assert.Equal(2f, MissionModel.i.GetField("Skips", 3));
        Assert.Equal("ABC", RedeemCodeModel.i.GetField("RedeemCode", 15));

        // The JSON arrays are indexed by position: stats at 0, level stats of id 2 at 1, mission 3
        // at 2, and redeem id 15 at 1 because it is the second redeem entry.
        JSONNode stats = JSON.Parse(StatsModel.i.ToJSON())[0];
        Assert.Equal((12f, true), (stats["Highscore"].AsFloat, stats["CurrentMissionFinished"].AsBool));
        Assert.Equal(3f, JSON.Parse(LevelStatsModel.i.ToJSON())[1]["GamesPlayed"].AsFloat);
        Assert.Equal(2f, JSON.Parse(MissionModel.i.ToJSON())[2]["Skips"].AsFloat);
        Assert.Equal("ABC", JSON.Parse(RedeemCodeModel.i.ToJSON())[1]["RedeemCode"].Value);
        Assert.Empty(StandIn.Errors);
    }

    [Fact]
    public void AnUnknownFieldOrIdGivesNullAndOnlyLogs()
    {
        int logs = 0;
        Application.logMessageReceived += (text, stack, type) => logs++;
        // Each pair of accessors is checked against a known id, 1 for most models and 5 for redeem
        // codes, the first id that list holds.
        var models = new (Func<string, int, object> get, Action<string, object, int> set, int id)[] {
            (StatsModel.i.GetField, StatsModel.i.SetField, 1), (LevelStatsModel.i.GetField, LevelStatsModel.i.SetField, 1),
            (SettingsModel.i.GetField, SettingsModel.i.SetField, 1), (PlayerModel.i.GetField, PlayerModel.i.SetField, 1),
            (MissionModel.i.GetField, MissionModel.i.SetField, 1), (RedeemCodeModel.i.GetField, RedeemCodeModel.i.SetField, 5) };

        foreach (var model in models)
        {
            // Four bad calls per model: an unknown field and an unknown id, for both reading and
            // writing; none may throw, reads must return null, and each must log at least one
            // message.
            foreach (Action call in new Action[] {
                () => Assert.Null(model.get("Nope", model.id)), () => Assert.Null(model.get("id", 99)),
                () => model.set("Nope", 7, model.id), () => model.set("id", 7, 99) })
            {
                int before = logs;
                call();
                Assert.True(logs > before);
            }
        }
    }
}
