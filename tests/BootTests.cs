/*
 * Starts the app from World.Fresh and checks what a first start produces: the default data,
 * MainMenu as the active scene and the save file. Other tests write stats, save, and use
 * World.Restart to see what the next start reads back. SpawnPotTests exercises AppControl's
 * collectable scale lookup and its spawn pot. The pot hands out pieces without repeating one until
 * it is empty, and it is refilled from the HardSpawns entry that matches the hit count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class BootTests
{
    public BootTests()
    {
        World.Fresh();
    }

    [Fact]
    public void FirstStartCreatesTheDefaultDataAndOpensTheMainMenu()
    {
        PlayerData data = AppControl.i.PlayerData;
        // Reading PlayerData starts the app, and the checks below run only after two frames, by
        // which MainMenu must be active and playerData.dat written.
        StandIn.RunFrames(2);

        Assert.Equal(3, data.Players.Count);
        Assert.Equal(new[] { 1 }, data.Players.Where(p => p.IsActive).Select(p => p.id));
        Assert.Single(data.Missions, m => m.IsActive);
        // Redeem code ids start at 5 and step by 10, giving twelve codes: 5, 15 and so on up to
        // 115.
        Assert.Equal(Enumerable.Range(0, 12).Select(n => 5 + n * 10), data.RedeemCodes.Select(r => r.id));
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        Assert.True(System.IO.File.Exists(System.IO.Path.Combine(World.DataPath, "playerData.dat")));
        Assert.Equal("MeasureSession()", MATSDK.MATBinding.StandInCalls.Last());
        // Reads the private static StoreController by reflection; a non-null value shows
        // purchasing was set up during boot.
        Assert.NotNull(typeof(IAPPurchaser).GetField("StoreController", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).GetValue(null));
        Assert.Empty(StandIn.Errors);
    }

    [Fact]
    public void ASavedHighscoreIsReadBackByTheNextStart()
    {
        StatsModel.i.SetField("Highscore", 42f);
        // Without this save the value would not survive, because Restart rebuilds the models from
        // the saved data.
        AppControl.i.PlayerDataSave();

        World.Restart();

        Assert.Equal(42f, (float)StatsModel.i.GetField("Highscore"));
    }

    [Theory]
    [InlineData(-1, 0f)]
    [InlineData(0, 10f)]
    public void TheDailyHighscoreLastsOneDay(int daysFromToday, float expected)
    {
        // The day count since the Unix epoch, held as a float like DateDaily. With yesterday (-1)
        // the saved daily highscore of 10 is reset to 0, and with today (0) it stays 10.
        float today = (float)(DateTime.Today - new DateTime(1970, 1, 1)).Days;
        StatsModel.i.SetField("DateDaily", today + daysFromToday);
        StatsModel.i.SetField("HighscoreDaily", 10f);
        AppControl.i.PlayerDataSave();

        World.Restart();

        Assert.Equal(expected, (float)StatsModel.i.GetField("HighscoreDaily"));
    }
}

public class SpawnPotTests
{
    private AppControl app;
    private GameObject a, b, c, gift;

    public SpawnPotTests()
    {
        World.Fresh();
        Scenes.RegisterAll();
        app = AppControl.i;
        a = Scenes.Normal;
        b = Scenes.Sweet;
        c = Scenes.Hard;
        gift = Scenes.Geschenk;
    }

    [Fact]
    public void TheScaleComesFromTheHighestEntryNotAboveTheHits()
    {
        // The entries are out of order (5, 20, 10), so the lookup must pick the highest Hits not
        // above the count, not the last match. Traces: 4 is below every entry and gives -1; 19
        // qualifies for 5 and 10, and 10 wins with 0.8; 25 gives 0.6.
        app.CollectableScales = new List<CollectableScale> {
            new CollectableScale { Hits = 5, Scale = 0.9f },
            new CollectableScale { Hits = 20, Scale = 0.6f },
            new CollectableScale { Hits = 10, Scale = 0.8f },
        };

        Assert.Equal(-1f, app.CalcCollectableScale(4));
        Assert.Equal(0.9f, app.CalcCollectableScale(5));
        Assert.Equal(0.8f, app.CalcCollectableScale(19));
        Assert.Equal(0.6f, app.CalcCollectableScale(25));
    }

    [Fact]
    public void ThePotGivesNoPieceTwiceBeforeItIsEmpty()
    {
        app.HardSpawns = new List<HardSpawn> { new HardSpawn { Hits = 0, Collectables = new List<GameObject> { a, b, c } } };

        // Ten seeds vary Random's draws. After a reset, three draws from a pot of three must all
        // differ, and a fourth draw, once the pot is empty, still yields one of the three.
        for (int seed = 0; seed < 10; seed++)
        {
            UnityEngine.Random.InitState(seed);
            app.ResetCollectableSpawn();
            var drawn = Enumerable.Range(0, 3).Select(n => app.GetRandomCollectable(false, 0)).ToList();
            Assert.Equal(3, drawn.Distinct().Count());
            Assert.Contains(app.GetRandomCollectable(false, 0), new[] { a, b, c });
        }
    }

    [Fact]
    public void ThePotIsFilledFromTheEntryOfTheHits()
    {
        app.HardSpawns = new List<HardSpawn> {
            new HardSpawn { Hits = 0, Collectables = new List<GameObject> { a, b } },
            new HardSpawn { Hits = 10, Collectables = new List<GameObject> { c } },
        };

        // Hits 9 uses the Hits 0 entry {a, b}. At 10 the entry changes and c must come out even
        // though a or b is left in the pot, so a change of entry refills the pot.
        Assert.Contains(app.GetRandomCollectable(false, 9), new[] { a, b });
        Assert.Same(c, app.GetRandomCollectable(false, 10));
        Assert.Same(c, app.GetRandomCollectable(false, 30));
    }

    [Fact]
    public void APerfectChainDrawsTheGiftWhileThePotHoldsOne()
    {
        app.HardSpawns = new List<HardSpawn> { new HardSpawn { Hits = 0, Collectables = new List<GameObject> { a, gift, b, c } } };

        for (int seed = 0; seed < 10; seed++)
        {
            UnityEngine.Random.InitState(seed);
            app.ResetCollectableSpawn();
            // With the perfect flag the gift comes first for every seed while the pot holds it.
            // Once drawn it is gone, so the next perfect draw is something else.
            Assert.Same(gift, app.GetRandomCollectable(true, 0));
            Assert.NotSame(gift, app.GetRandomCollectable(true, 0));
        }
    }

    [Fact]
    public void AResetEmptiesThePot()
    {
        app.HardSpawns = new List<HardSpawn> { new HardSpawn { Hits = 0, Collectables = new List<GameObject> { a, b, c } } };

        for (int seed = 0; seed < 10; seed++)
        {
            UnityEngine.Random.InitState(seed);
            // One draw leaves two pieces in the pot. The reset must refill it to all three, or
            // three fresh draws could not all differ.
            app.GetRandomCollectable(false, 0);
            app.ResetCollectableSpawn();
            var drawn = Enumerable.Range(0, 3).Select(n => app.GetRandomCollectable(false, 0)).ToList();
            Assert.Equal(3, drawn.Distinct().Count());
        }
    }
}
