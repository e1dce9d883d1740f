using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// The host's part: sets the engine stand-in up as Unity would, registers the scenes and prefabs,
/// and plays one round with the catch offsets given on the command line (0 = the piece's centre).
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        float[] offsets = args.Select(a => float.Parse(a, CultureInfo.InvariantCulture)).ToArray();

        StandIn.Reset();
        StandIn.PersistentDataPath = Path.Combine(AppContext.BaseDirectory, "PlayerData");
        StandIn.SetScreen(1080, 1920);
        Scenes.RegisterAll();
        StandIn.EchoTexts = true;

        float score = Round.Play(offsets);
        StandIn.EchoTexts = false;

        Console.WriteLine();
        Console.WriteLine("Score: " + score);
        foreach (string field in new[] { "GamesPlayed", "Highscore", "HighscoreStatic", "PerfectHits", "SweetsHits", "HardsHits" })
            Console.WriteLine(field + ": " + StatsModel.i.GetField(field, 1));
        MissionInfo mission = MissionModel.i.GetMissionInfo();
        if (mission != null)
            Console.WriteLine("Mission " + (mission.missionCounter + 1) + " (" + mission.progress + "/" + mission.goal + "): " + mission.description);
        foreach (Exception e in StandIn.Errors)
            Console.WriteLine("Error: " + e);
        return StandIn.Errors.Count == 0 ? 0 : 1;
    }
}
