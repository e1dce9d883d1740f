using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh world for each test: the stand-in reset, the game's singletons cleared and the
/// player data kept in a folder of the test's own.
/// </summary>
public static class World
{
    public static string DataPath;

    public static void Fresh()
    {
        DataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        // no request leaves this machine: a test that wants the server starts it (Services.Server)
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:9/api/api/");
        Restart();
    }

    /// <summary>
    /// A new start of the game on the same player data folder.
    /// </summary>
    public static void Restart()
    {
        StandIn.Reset();
        // the game's singletons and the objects they keep statically
        foreach (Type type in typeof(AppControl).Assembly.GetTypes())
            foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public))
                if (!field.IsLiteral && !field.IsInitOnly && !field.FieldType.IsValueType && !field.FieldType.IsArray && !type.IsGenericTypeDefinition)
                    field.SetValue(null, null);
        StandIn.PersistentDataPath = DataPath;
        StandIn.RegisterAsset("Prefabs/Controls/AppControl", AppControlPrefab());
        StandIn.RegisterScene("MainMenu", () => new GameObject("MainMenu"));
    }

    public static GameObject AppControlPrefab()
    {
        GameObject prefab = StandIn.NewPrefab("AppControl");
        AppControl app = prefab.AddComponent<AppControl>();
        app.env = AppControl.Environment.dev;
        return prefab;
    }
}
