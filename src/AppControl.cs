/*
 * Keeps one persistent AppControl. The static accessor instantiates the prefab on first use, and
 * the first instance's Awake keeps itself across scene loads, loads the player data from a binary
 * file or builds defaults, zeroes expired daily and weekly stats, checks the mission status and
 * starts tracking and purchasing; later copies destroy themselves. Player data is saved before
 * each scene change, on pause and on quit. Server calls each add a NetworkWWW component, and the
 * spawn methods choose piece scales and draw pieces from a pot whose contents depend on the hit
 * count.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The game's root control, loaded from the prefab Prefabs/Controls/AppControl and kept across
/// scenes. It loads or creates the player data, resets the daily and weekly stats, makes sure a
/// mission is active, starts tracking and purchasing, opens the scenes, sends server requests and
/// fills the pot of collectables that a round spawns from.
/// </summary>
public class AppControl : MonoBehaviour
{
    /// <summary>
    /// Set only in the first instance's Awake; the accessor i relies on it being non-null
    /// afterwards.
    /// </summary>
    private static AppControl instance;

    public enum Environment { dev, live }

    /// <summary>
    /// dev turns on the Debug.Log output in PlayerDataLoad and SendError.
    /// </summary>
    public Environment env = Environment.live;
    public int AppVersion = 1;
    public int MissionsNeededPlayerMove = 5;
    public float desiredWidth = 1080f;
    public float desiredHeight = 1920f;

    /// <summary>
    /// Both lists are filled on the prefab and searched by Hits for the highest entry not above the
    /// current hit count.
    /// </summary>
    public List<CollectableScale> CollectableScales = new List<CollectableScale>();
    public List<HardSpawn> HardSpawns = new List<HardSpawn>();

    /// <summary>
    /// Kept out of the component's serialization; filled by PlayerDataLoad and written to disk by
    /// PlayerDataSave.
    /// </summary>
    [NonSerialized]
    public PlayerData PlayerData;

    // Spieltopf: the collectables left to draw, and the HardSpawns entry they came from
    private List<GameObject> spawnPot = new List<GameObject>();
    /// <summary>
    /// Compared by reference with the chosen HardSpawns entry to notice when the source changes.
    /// </summary>
    private HardSpawn spawnPotSource;

    private int screenWidth;
    private int screenHeight;

    public static AppControl i
    {
        get
        {
            // Loading the prefab runs its Awake, which sets instance.
            if (instance == null)
            {
                GameObject appObj = Instantiate(Resources.Load("Prefabs/Controls/AppControl", typeof(GameObject))) as GameObject;
                // Renamed so the object is called AppControl without the "(Clone)" suffix that
                // Instantiate appends.
                appObj.name = "AppControl";
            }
            return instance;
        }
    }

    private string DataFile
    {
        // Built again on each access from persistentDataPath, so a changed path takes effect at
        // the next load or save.
        get { return Path.Combine(Application.persistentDataPath, "playerData.dat"); }
    }

    void Awake()
    {
        if (instance == null)
        {
            DontDestroyOnLoad(gameObject);
            // instance is set before the loading below, so any code that reaches AppControl.i
            // during these calls gets this object rather than instantiating another prefab.
            instance = this;

            // Data is loaded first, ahead of the stats reset and mission check that follow.
            PlayerDataLoad();
            ResetPeriodStats();
            MissionModel.i.CheckMissionStatus(true);

            // Tracking and purchasing start with the app.
            MobileAppTracking tracking = MobileAppTracking.i;
            IAPPurchaser.i.InitializePurchasing();

            // The current size is recorded here so that Update fires Resize only on later changes.
            screenWidth = Screen.width;
            screenHeight = Screen.height;
        }
        else if (instance != this)
        {
            // A second copy, for example from a prefab placed in a scene, removes its whole
            // GameObject.
            Destroy(gameObject);
        }
    }

    void Start()
    {
        // The host starts without a scene: the game opens with the main menu.
        if (string.IsNullOrEmpty(SceneManager.GetActiveScene().name))
        {
            // Only when the active scene has an empty name; otherwise the current scene stays.
            GotoMainMenu();
        }
    }

    void Update()
    {
        if (Screen.width != screenWidth || Screen.height != screenHeight)
        {
            screenWidth = Screen.width;
            screenHeight = Screen.height;
            // Fired once per change, since the stored size is updated first.
            EventControl.i.TriggerEvent("Resize");
        }
    }

    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            // Saves only when the app pauses, not when it resumes.
            PlayerDataSave();
        }
    }

    void OnApplicationQuit()
    {
        PlayerDataSave();
    }

    #region Player data

    private void PlayerDataLoad()
    {
        // Reset first so that a missing file or a failed read both fall through to the defaults.
        PlayerData = null;
        if (File.Exists(DataFile))
        {
            try
            {
                using (FileStream file = File.OpenRead(DataFile))
                {
                    BinaryFormatter bf = new BinaryFormatter();
                    // Type lookup during deserialization goes through
                    // VersionDeserializationBinder.
                    bf.Binder = new VersionDeserializationBinder();
                    PlayerData = (PlayerData)bf.Deserialize(file);
                }
            }
            catch (Exception e)
            {
                if (env == Environment.dev)
                {
                    Debug.Log("PlayerDataLoad() " + e.Message);
                }
                // Any failure, including a damaged file, discards the data; defaults are built
                // below and overwrite the file at the next save.
                PlayerData = null;
            }
        }

        if (PlayerData == null)
        {
            PlayerData = CreateDefaultData();
        }
    }

    public void PlayerDataSave()
    {
        // Makes sure the folder exists, since File.Create needs it; this does nothing when the
        // folder is already there.
        Directory.CreateDirectory(Application.persistentDataPath);
        // File.Create truncates an existing file, so each save fully replaces the previous one.
        using (FileStream file = File.Create(DataFile))
        {
            new BinaryFormatter().Serialize(file, PlayerData);
        }
    }

    /// <summary>
    /// Zeroes the daily stats when DateDaily is not today, and the weekly ones when DateWeekly is
    /// not this week's Monday. Dates are whole days since 1970-01-01.
    /// </summary>
    private void ResetPeriodStats()
    {
        float today = (DateTime.Today - new DateTime(1970, 1, 1)).Days;
        // Steps back to Monday: Sunday (0) gives (0+6)%7 = 6 days back, Monday (1) gives 0, and
        // Wednesday (3) gives 2.
        float monday = today - ((int)DateTime.Today.DayOfWeek + 6) % 7;

        // An exact comparison of whole-day counts; fresh data whose date field differs from today
        // is reset on the first start.
        if ((float)StatsModel.i.GetField("DateDaily") != today)
        {
            foreach (string field in new string[] { "HighscoreDaily", "HighscoreDailyStatic", "HighscoreDailyMove", "ScoreSumDaily", "GamesPlayedDaily" })
                StatsModel.i.SetField(field, 0f);
            StatsModel.i.SetField("DateDaily", today);
        }

        if ((float)StatsModel.i.GetField("DateWeekly") != monday)
        {
            foreach (string field in new string[] { "HighscoreWeekly", "HighscoreWeeklyStatic", "HighscoreWeeklyMove", "ScoreSumWeekly", "GamesPlayedWeekly" })
                StatsModel.i.SetField(field, 0f);
            StatsModel.i.SetField("DateWeekly", monday);
        }
    }

    /// <summary>
    /// The data of a first start: settings, stats, three players with their level stats, the
    /// redeem code entries and the mission list.
    /// </summary>
    private PlayerData CreateDefaultData()
    {
        PlayerData data = new PlayerData();

        OSettings settings = new OSettings();
        settings.id = 1;
        settings.UUID = SystemInfo.deviceUniqueIdentifier;
        settings.Version = AppVersion;
        data.Settings.Add(settings);

        OStats stats = new OStats();
        stats.id = 1;
        data.Stats.Add(stats);

        // Players 1, 2 and 3 need 0, 3 and 6 missions to unlock, and only player 1 starts active.
        int[] missionsNeeded = { 0, 3, 6 };
        for (int id = 1; id <= 3; id++)
        {
            OPlayer player = new OPlayer();
            player.id = id;
            player.MissionsNeededUnlock = missionsNeeded[id - 1];
            player.PrefabStatic = "Player" + id + "Static";
            player.PrefabMove = "Player" + id + "Move";
            player.LevelName = "Level1";
            player.PlayerName = "Player " + id;
            player.IsActive = id == 1;
            data.Players.Add(player);

            OLevelStats levelStats = new OLevelStats();
            levelStats.id = id;
            levelStats.LevelID = id;
            data.LevelStats.Add(levelStats);
        }

        // Twelve entries with ids 5, 15, …, 115.
        for (int count = 5; count <= 115; count += 10)
        {
            ORedeemCode code = new ORedeemCode();
            code.id = count;
            data.RedeemCodes.Add(code);
        }

        // Twenty missions. Some get extra settings from the returned object: a PlayerId of 2, the
        // Move mode, or a Val1 of 30 or 10.
        AddMission(data, OMission.MissionTag.Points, OMission.MissionType.Game, 10);
        AddMission(data, OMission.MissionTag.GamesPlayed, OMission.MissionType.Total, 3);
        AddMission(data, OMission.MissionTag.Splash, OMission.MissionType.Total, 5);
        AddMission(data, OMission.MissionTag.SecondsPlayed, OMission.MissionType.Game, 20).PlayerId = 2;
        AddMission(data, OMission.MissionTag.PerfectStart, OMission.MissionType.Total, 1);
        AddMission(data, OMission.MissionTag.BeatHighscore, OMission.MissionType.Total, 1).moveMode = OPlayer.MoveMode.Move;
        AddMission(data, OMission.MissionTag.BeatDaily, OMission.MissionType.Total, 1);
        AddMission(data, OMission.MissionTag.BeatWeekly, OMission.MissionType.Total, 1);
        AddMission(data, OMission.MissionTag.BeatLatest, OMission.MissionType.Total, 1);
        AddMission(data, OMission.MissionTag.Hit, OMission.MissionType.Game, 5);
        AddMission(data, OMission.MissionTag.HitLastMinute, OMission.MissionType.Total, 3);
        AddMission(data, OMission.MissionTag.Walljump, OMission.MissionType.Total, 3);
        AddMission(data, OMission.MissionTag.CollectSweet, OMission.MissionType.Total, 5);
        AddMission(data, OMission.MissionTag.CollectHard, OMission.MissionType.Total, 5);
        AddMission(data, OMission.MissionTag.HitWall, OMission.MissionType.Total, 3);
        AddMission(data, OMission.MissionTag.SplashChain, OMission.MissionType.Game, 2);
        AddMission(data, OMission.MissionTag.Streifschuss, OMission.MissionType.Total, 1);
        AddMission(data, OMission.MissionTag.CollectWithoutBlock, OMission.MissionType.Game, 5);
        AddMission(data, OMission.MissionTag.CollectInSeconds, OMission.MissionType.Game, 3).Val1 = 30;
        AddMission(data, OMission.MissionTag.CollectPointsInGames, OMission.MissionType.Total, 3).Val1 = 10;

        return data;
    }

    private OMission AddMission(PlayerData data, OMission.MissionTag tag, OMission.MissionType type, float goal)
    {
        OMission mission = new OMission();
        // Ids are consecutive from 1 in the order the missions are added.
        mission.id = data.Missions.Count + 1;
        mission.Tag = tag;
        mission.missionType = type;
        mission.moveMode = OPlayer.MoveMode.NotDefined;
        mission.Goal = goal;
        // Every mission starts with GoalMulti 0.5.
        mission.GoalMulti = 0.5f;
        data.Missions.Add(mission);
        return mission;
    }

    #endregion

    #region Scenes

    public void GotoMainMenu()
    {
        PlayerDataSave();
        // The time scale is reset to 1 so that the menu runs at normal speed whatever scale the
        // previous scene left.
        Time.timeScale = 1;
        SceneManager.LoadScene("MainMenu");
    }

    /// <summary>
    /// Opens the tutorial until it has been played once, then the active player's level.
    /// </summary>
    public void StartLevel()
    {
        PlayerDataSave();
        // A Tutorial setting of 0 sends the player to the tutorial; any other value goes straight
        // to the level.
        if ((int)SettingsModel.i.GetField("Tutorial") == 0)
        {
            SceneManager.LoadScene("Tutorial");
        }
        else
        {
            // Every default player's LevelName is Level1.
            SceneManager.LoadScene(PlayerModel.i.GetActivePlayer().LevelName);
        }
    }

    #endregion

    #region Device and server

    public string GetOS()
    {
        // iPhone and macOS players report ios, and every other platform, the editor included,
        // reports android.
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
        {
            return "ios";
        }
        return "android";
    }

    public string GetDeviceInfo()
    {
        return SystemInfo.deviceModel + " " + SystemInfo.operatingSystem;
    }

    public void SendRequest(string path, Dictionary<string, object> data = null, Action<SimpleJSON.JSONNode> cb = null, bool showLoader = false, bool showError = false)
    {
        // Each call adds a new NetworkWWW component to this persistent object, so requests are not
        // tied to the current scene.
        gameObject.AddComponent<NetworkWWW>().SendRequest(path, data, cb, showLoader, showError);
    }

    public void SendError(string text)
    {
        if (env == Environment.dev)
        {
            Debug.Log("SendError " + text);
        }
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("error", text);
        // Sent without a callback, loader or error display.
        SendRequest("index.php?api=error&f=sendError", data);
    }

    #endregion

    #region Spawning

    /// <summary>
    /// The Scale of the CollectableScales entry with the highest Hits not above hits; -1 when none
    /// applies.
    /// </summary>
    public float CalcCollectableScale(float hits)
    {
        CollectableScale found = null;
        foreach (CollectableScale entry in CollectableScales)
        {
            // The strict greater-than keeps the first of several entries with equal Hits. For
            // example, with entries 0, 10 and 20, hits 15 picks 10, and hits below 0 match none,
            // so the method returns -1.
            if (entry.Hits <= hits && (found == null || entry.Hits > found.Hits))
            {
                found = entry;
            }
        }
        return found == null ? -1f : found.Scale;
    }

    /// <summary>
    /// Draws from the pot without putting back. The pot is filled from the HardSpawns entry with the
    /// highest Hits not above hits, again when it is empty or that entry changes. During a perfect
    /// chain a geschenk is drawn while the pot holds one.
    /// </summary>
    public GameObject GetRandomCollectable(bool perfect, float hits)
    {
        HardSpawn source = null;
        foreach (HardSpawn entry in HardSpawns)
        {
            if (entry.Hits <= hits && (source == null || entry.Hits > source.Hits))
            {
                source = entry;
            }
        }
        // With no entry at or below hits, nothing is drawn and the method returns null.
        if (source == null)
        {
            return null;
        }

        // The pot is refilled from a copy of the entry's list, so drawing never changes the
        // prefab's own list. Moving from the 0 entry to the 5 entry throws away any pieces left
        // undrawn.
        if (spawnPot.Count == 0 || source != spawnPotSource)
        {
            spawnPot = new List<GameObject>(source.Collectables);
            spawnPotSource = source;
        }

        // Range with int arguments excludes the maximum, giving an index from 0 to Count-1.
        int index = UnityEngine.Random.Range(0, spawnPot.Count);
        if (perfect)
        {
            // On a perfect chain the first Geschenk still in the pot replaces the random pick; if
            // none is left, the random index stands.
            int geschenk = spawnPot.FindIndex(c => c.GetComponentInChildren<Collectable>().collectableType == Collectable.CollectableType.geschenk);
            if (geschenk >= 0)
            {
                index = geschenk;
            }
        }

        GameObject collectable = spawnPot[index];
        // Removing the drawn piece means each pot entry is drawn once per fill. For example, the
        // four-piece pot yields four draws, two of them Geschenk, before it refills.
        spawnPot.RemoveAt(index);
        return collectable;
    }

    public void ResetCollectableSpawn()
    {
        // Clearing both the pot and its source makes the next draw refill from whichever entry
        // fits the hit count at that point.
        spawnPot.Clear();
        spawnPotSource = null;
    }

    #endregion
}
