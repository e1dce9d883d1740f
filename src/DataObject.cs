/*
 * Defines the serializable game data records and the PlayerData container that groups them into
 * lists. Each record derives from DataObject and so carries an integer id, which the model
 * singletons use to pick one entry from the matching PlayerData list. Several records can write
 * some of their fields into a SimpleJSON object, with every value converted to a string first.
 * VersionDeserializationBinder resolves type names during deserialization against the running
 * assembly instead of the assembly name stored with the data.
 */
using System;
using System.Collections.Generic; 
using System.Reflection;
using System.Runtime.Serialization;

using UnityEngine;


/// <summary>
/// Base of every record type here; id is the key the model classes' SetField and GetField match on,
/// taking the first entry in list order with that id.
/// </summary>
[System.Serializable]
public class DataObject
{
    // base constants
    public int id;
}


/// <summary>
/// Per-level counters, all stored as float including the game counts, with LevelID kept separately
/// from the inherited id.
/// </summary>
[System.Serializable]
public class OLevelStats : DataObject
{
    // attributes
    public int LevelID; 
    public float ScoreSum; 
    public float Highscore; 
    public float HighscoreStatic;
    public float HighscoreMove;        
    
    public float GamesPlayed; 
    public float RollPlayed; 
    public float FreezePlayed; 

    public OLevelStats ()
    {
        
    }

    // para ToJson
    public SimpleJSON.JSONClass ToJSON() {
        // Builds a flat object whose keys equal the field names. Convert.ToString formats numbers
        // in the current culture, so 12.5 may appear as "12,5". The inherited id is not written.
        SimpleJSON.JSONClass json = new SimpleJSON.JSONClass();
        json.Add("LevelID", System.Convert.ToString(LevelID));
        json.Add("ScoreSum", System.Convert.ToString(ScoreSum));
        json.Add("Highscore", System.Convert.ToString(Highscore));
        json.Add("HighscoreStatic", System.Convert.ToString(HighscoreStatic));
        json.Add("HighscoreMove", System.Convert.ToString(HighscoreMove));
        json.Add("GamesPlayed", System.Convert.ToString(GamesPlayed));
        json.Add("RollPlayed", System.Convert.ToString(RollPlayed));
        json.Add("FreezePlayed", System.Convert.ToString(FreezePlayed));

        return json;
    }
}

//
// Zusätzliche Daten zur Mission, die noch nicht an den Player weitergegeben wurden
//
[System.Serializable]
public class OMission : DataObject 
{
    // reialer Missionstyp, der ausgeführt wird
    public MissionTag Tag;
    /// <summary>
    /// Uses OPlayer's MoveMode, where 0 means NotDefined rather than Static.
    /// </summary>
    public OPlayer.MoveMode moveMode;
    public MissionType missionType;
    
    public float Goal;
    // result of goal multiplikator - only needed for resume
    public float GoalMulti;
    public float Val1;
    public float Progress;
    public float Counter;    
    // games played progress
    public float GamesPlayed;   
    public float Skips;

    // Is currently used aktive mission
    public bool IsActive;
    /// <summary>
    /// Starts at -1 instead of the 0 that the inherited id and other int fields get, so a fresh
    /// mission names no player until one is assigned.
    /// </summary>
    public int PlayerId = -1;

    /// <summary>
    /// The explicit values 0 and 1 keep the stored numbers the same even if the members are
    /// reordered.
    /// </summary>
    public enum MissionType {
        Total = 0,
        Game  = 1
    }

    /// <summary>
    /// Members are numbered implicitly from 0 in declaration order, so inserting or reordering them
    /// changes what the numbers in already stored missions refer to.
    /// </summary>
    public enum MissionTag {       
        Points,
        GamesPlayed,
        Splash,
        SecondsPlayed,
        PerfectStart,
        BeatHighscore,
        BeatDaily,
        BeatWeekly,
        BeatLatest,
        Hit,
        HitLastMinute,
        Walljump,
        CollectSweet,
        CollectHard,
        HitWall,
        SplashChain,
        Streifschuss,
        CollectWithoutBlock,
        MissionRate,
        LastMission,
        CollectInSeconds,
        CollectPointsInGames
	}

    public SimpleJSON.JSONClass ToJSON() {
        // Only id, GamesPlayed and Skips are written, each as a string; goal, progress and mode
        // fields stay out of the JSON.
        SimpleJSON.JSONClass json = new SimpleJSON.JSONClass();
        json.Add("id", System.Convert.ToString(id));
        json.Add("GamesPlayed", System.Convert.ToString(GamesPlayed));
        json.Add("Skips", System.Convert.ToString(Skips));
        return json;
    }
}

//
// ID, welcher Level zu wählen ist
//
[System.Serializable]
public class OPlayer : DataObject 
{   
    /// <summary>
    /// PlayerModel counts the player as unlocked once the mission counter reaches this value, so 0
    /// means unlocked from the start whenever mission info is available.
    /// </summary>
    public int MissionsNeededUnlock = 0;
    public int MissionsNeededUnlockModes = 0;
    public MoveMode CurrentMode = MoveMode.Static;  

    public string PrefabStatic = string.Empty;  
    public string PrefabMove = string.Empty;

    public string LevelName = string.Empty;  
    public string PlayerName = string.Empty;
    
    public bool IsActive = false;
    public bool UnlockPopup = false;

    /// <summary>
    /// The numbering differs from OStats.MoveMode, where Static is 0 rather than 1, so converting
    /// between the two enums by integer value mixes up the modes.
    /// </summary>
    public enum MoveMode {
        NotDefined = 0,
        Static     = 1,
        Move       = 2
    }
}



/// <summary>
/// One redeem code string per entry; RedeemCodeModel serializes the list and reads or writes these
/// fields by id.
/// </summary>
[System.Serializable]
public class ORedeemCode : DataObject 
{
    // attributes   
    public string RedeemCode = string.Empty;
    
    public ORedeemCode ()
    {
        
    }

    // para ToJson
    public SimpleJSON.JSONClass ToJSON() {
        SimpleJSON.JSONClass json = new SimpleJSON.JSONClass();
        // Only the code string is written, without the id.
        json.Add("RedeemCode", RedeemCode);

        return json;
    }
}



/// <summary>
/// Device, app and ad configuration. SettingsModel reads and writes entry id 1 by default, for
/// example the Tutorial flag that both tutorials set to 1 and the AppID that ShowAppId displays.
/// </summary>
[System.Serializable]
public class OSettings : DataObject
{
    /* server relevant properties */
    public string AppID = string.Empty;                       // app id (unser prodkey auf production und testkey auf entwicklerspielen)
    public int Premium = 0;                                   // premium version

    /* local attributes */
    public string UUID = string.Empty;                        // native device uuid

    /* client attributes */
    public string PushID = string.Empty;                      // push id                  
    public int Version = 1;                                   // app version as int

    /* Player Settings */
    public string Language = string.Empty;                    // language
    public float Sound = 1f;                                  // sound on or off
    public float Music = 1f;                                  // music on or off
    public int TutorialMove = 0; 
    public int Tutorial = 0; 
    public int firstAdViewd;
    public int gamesSinceAd = 0;

    /* media */
    public string AdnetworkIOS = "unity";
    public string AdnetworkAndroid = "unity";

    public string AdnetworkIOS1 = "unity";
    public string AdnetworkAndroid1 = "unity";

    public string AdnetworkIOS2 = "unity";
    public string AdnetworkAndroid2 = "unity";

    public string AdnetworkIOS3 = "unity";
    public string AdnetworkAndroid3 = "unity";

    public int firstAd = 2; // 2 default werte (falls server nicht antwortet)
    public int AdAfterGames = 5; // 5 falls server nicht antwortet

    public int firstAdAndroid = 2;
    public int AdAfterGamesIOS = 5;
    public int firstAdIOS = 2;
    public int AdAfterGamesAndroid = 5;
}


[System.Serializable]
public class OStats : DataObject
{
    /// <summary>
    /// Here Static is 0 and Move is 1, unlike OPlayer.MoveMode, where 0 is NotDefined.
    /// </summary>
    public enum MoveMode {
        Static = 0,
        Move   = 1
    }

    // attributes
	public float DateDaily;
	public float DateWeekly;
    public float ScoreSum = 0; 
    public float ScoreSumDaily;
    public float ScoreSumWeekly;	
    public float LatestScore;	
    public float LatestScoreStatic;   
    public float LatestScoreMove;
    public float Highscore;
	public float HighscoreStatic;
    public float HighscoreStaticSmash;
    public float HighscoreMove;
    public float HighscoreMoveSmash;
	public float HighscoreDaily;
    public float HighscoreDailyStatic;   
    public float HighscoreDailyMove;
	public float HighscoreWeekly;
    public float HighscoreWeeklyStatic;   
    public float HighscoreWeeklyMove;
    public float GamesPlayed;
    public float GamesPlayedDaily;
    public float GamesPlayedWeekly;
    public float MissionCounter;
    public float MissionSkips;
    public float SweetsHits;
	public float HardsHits;
	public float BandeHits;
	public float PerfectHits;
	public float RollPlayed;
	public float FreezePlayed;

	public bool CurrentMissionFinished;
    public bool TutorialMove;
    public bool TutorialMoveScene;
    public bool TutorialSkip;
    public bool missionInfoPopup;

    public OStats ()
    {
        
    }

    // para ToJson
    public SimpleJSON.JSONClass ToJSON() {
        // Writes the date, score, high score and counter fields as strings under their field
        // names. TutorialSkip, missionInfoPopup and the inherited id are left out.
        SimpleJSON.JSONClass json = new SimpleJSON.JSONClass();
        json.Add("DateDaily", System.Convert.ToString(DateDaily));
        json.Add("DateWeekly", System.Convert.ToString(DateWeekly));
        json.Add("ScoreSum", System.Convert.ToString(ScoreSum));
        json.Add("ScoreSumDaily", System.Convert.ToString(ScoreSumDaily));
        json.Add("ScoreSumWeekly", System.Convert.ToString(ScoreSumWeekly));
        json.Add("LatestScore", System.Convert.ToString(LatestScore));
        json.Add("LatestScoreStatic", System.Convert.ToString(LatestScoreStatic));
        json.Add("LatestScoreMove", System.Convert.ToString(LatestScoreMove));
        json.Add("Highscore", System.Convert.ToString(Highscore));
        json.Add("HighscoreStatic", System.Convert.ToString(HighscoreStatic));
        json.Add("HighscoreStaticSmash", System.Convert.ToString(HighscoreStaticSmash));
        json.Add("HighscoreMove", System.Convert.ToString(HighscoreMove));
        json.Add("HighscoreMoveSmash", System.Convert.ToString(HighscoreMoveSmash));
        json.Add("HighscoreDaily", System.Convert.ToString(HighscoreDaily));
        json.Add("HighscoreDailyStatic", System.Convert.ToString(HighscoreDailyStatic));
        json.Add("HighscoreDailyMove", System.Convert.ToString(HighscoreDailyMove));
        json.Add("HighscoreWeekly", System.Convert.ToString(HighscoreWeekly));
        json.Add("HighscoreWeeklyStatic", System.Convert.ToString(HighscoreWeeklyStatic));
        json.Add("HighscoreWeeklyMove", System.Convert.ToString(HighscoreWeeklyMove));
        json.Add("GamesPlayed", System.Convert.ToString(GamesPlayed));
        json.Add("GamesPlayedDaily", System.Convert.ToString(GamesPlayedDaily));
        json.Add("GamesPlayedWeekly", System.Convert.ToString(GamesPlayedWeekly));
        json.Add("MissionCounter", System.Convert.ToString(MissionCounter));
        json.Add("MissionSkips", System.Convert.ToString(MissionSkips));
        json.Add("SweetsHits", System.Convert.ToString(SweetsHits));
        json.Add("HardsHits", System.Convert.ToString(HardsHits));
        json.Add("BandeHits", System.Convert.ToString(BandeHits));
        json.Add("PerfectHits", System.Convert.ToString(PerfectHits));
        json.Add("RollPlayed", System.Convert.ToString(RollPlayed));
        json.Add("FreezePlayed", System.Convert.ToString(FreezePlayed));

        // Booleans become "True" or "False" through Convert.ToString.
        json.Add("CurrentMissionFinished", System.Convert.ToString(CurrentMissionFinished));
        json.Add("TutorialMove", System.Convert.ToString(TutorialMove));
        json.Add("TutorialMoveScene", System.Convert.ToString(TutorialMoveScene));
        return json;
    }
}


//
// collection of game data objects
//
[System.Serializable]
public class PlayerData {

	/// <summary>
	/// Each list is created empty on construction. The model classes scan these lists by id and
	/// most of their accessors default to id 1, so that entry is the one normally read.
	/// </summary>
	public List<OSettings> Settings = new List<OSettings>();
    public List<OStats> Stats = new List<OStats>();
    public List<OLevelStats> LevelStats = new List<OLevelStats>();
	public List <OPlayer> Players = new List<OPlayer>();
    public List <OMission> Missions = new List<OMission>();
    public List <ORedeemCode> RedeemCodes = new List<ORedeemCode>();

}


/// <summary>
/// Lets a deserializer load data whose stored assembly name differs from the running one, by
/// resolving every type name against the executing assembly.
/// </summary>
public sealed class VersionDeserializationBinder : SerializationBinder { 
	public override System.Type BindToType( string assemblyName, string typeName )
	{ 
		   // If either the assembly name or the type name is null or empty, nothing is resolved
		   // and the binder returns null.
		   if(!string.IsNullOrEmpty( assemblyName ) && !string.IsNullOrEmpty( typeName )) 
		   {
			   System.Type typeToDeserialize = null; 
			   
			   // The incoming assembly name is discarded, so the stored type name alone decides
			   // the type; "OStats" resolves to this assembly's OStats whatever assembly the data
			   // names.
			   assemblyName = Assembly.GetExecutingAssembly().FullName;

			   // Type.GetType returns null for a type it cannot find, so an unknown type name
			   // yields null rather than an exception.
			   typeToDeserialize = System.Type.GetType(System.String.Format("{0}, {1}", typeName, assemblyName)); 

			   return typeToDeserialize;
		   }
		   return null;
	}
}
