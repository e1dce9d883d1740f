/*
 * Drives the player's mission sequence stored in AppControl.i.PlayerData.Missions, where the first
 * entry with IsActive set is the current mission. Gameplay code reports progress through
 * UpdateCurrentMission. CheckMissionStatus marks the mission finished once its progress reaches
 * the goal. CreateMission activates the following entry, updates the global mission counters in
 * StatsModel, reports leaderboard and achievement progress and may store a redeem code.
 * GetMissionInfo combines the active mission with stats and locale texts into a MissionInfo, and
 * changes are announced through EventControl events such as MissionUpdated, MissionFinished and
 * MissionCreated.
 */
using SimpleJSON;
using UnityEngine;

public class MissionModel
{
    #region Singleton
    static MissionModel instance;

    public MissionModel()
    {
    }

    public static MissionModel i
    {
        get
        {
            if (instance == null)
            {
                instance = new MissionModel();
            }
            return instance;
        }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Mission ids act as one-based list positions: with 10 missions, id 10 is the last and gives
    /// false, while id 9 gives true because index 9 still exists.
    /// </summary>
    public bool IsNextMissionAvailable()
    {
        MissionInfo currentMission = GetMissionInfo();
        if (AppControl.i.PlayerData.Missions.Count <= currentMission.mission.id)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// A skip counts as one more run of this mission, so its Counter rises, which raises its goal
    /// when GoalMulti is positive. It also bumps the global MissionSkips stat before moving on. On
    /// the last mission nothing happens.
    /// </summary>
    public void SkipMission()
    {
        if (IsNextMissionAvailable() == true)
        {
            MissionInfo currentMission = GetMissionInfo();
            SetField("Counter", currentMission.mission.Counter + 1, currentMission.mission.id);
            SetField("Skips", currentMission.mission.Skips + 1, currentMission.mission.id);

            // The stat must be stored as a float, because unboxing the returned object to float
            // fails for any other type.
            float missionSkipCount = (float)StatsModel.i.GetField("MissionSkips");
            missionSkipCount++;
            StatsModel.i.SetField("MissionSkips", missionSkipCount);

            CreateMission(true);
        }
    }

    /// <summary>
    /// Only the first active mission is reset; with no active mission nothing changes and no event
    /// is raised.
    /// </summary>
    public void ResetCurrentMission()
    {
        foreach (OMission mission in AppControl.i.PlayerData.Missions)
        {
            if (mission.IsActive == true)
            {
                SetField("Progress", 0, mission.id);
                EventControl.i.TriggerEvent("MissionUpdated");
                break;
            }
        }
    }

    /// <summary>
    /// Progress counts only when the tag matches, the mission's PlayerId is 0 or lower (meaning any
    /// player) or equals the given player, and its moveMode is NotDefined or the same as the given
    /// one.
    /// </summary>
    public void UpdateCurrentMission(OMission.MissionTag tag, int value, int playerId, OPlayer.MoveMode moveMode)
    {
        MissionInfo mission = GetMissionInfo();

        if (mission == null)
        {
            if (AppControl.i.env == AppControl.Environment.dev)
            {
                Debug.Log("UpdateCurrentMission() No active Mission found");
            }
        }
        else
        {
            if (mission.mission.Tag == tag)
            {
                if (mission.mission.PlayerId <= 0 || mission.mission.PlayerId == playerId)
                {
                    if (mission.mission.moveMode == OPlayer.MoveMode.NotDefined || mission.mission.moveMode == moveMode)
                    {
                        // Progress is capped at the goal: progress 8, value 5 and goal 10 store
                        // 10.
                        float progress = mission.progress + value;
                        progress = Mathf.Min(progress, mission.goal);
                        SetField("Progress", progress, mission.mission.id);
                        EventControl.i.TriggerEvent("MissionUpdated");
                    }
                }
            }
        }

    }

    public MissionInfo CreateMission(bool skipped = false)
    {
        MissionInfo currentMission = GetMissionInfo();

        int nextMissionId = -1;

        // With no active mission the first list entry starts. Otherwise the entry at index id is
        // used, which is the next one when ids run from 1 in list order. On the last mission the
        // current one is returned with no state changed.
        if (currentMission == null)
        {
            nextMissionId = AppControl.i.PlayerData.Missions[0].id;
        }
        else
        {
            if (AppControl.i.PlayerData.Missions.Count <= currentMission.mission.id)
            {
                return currentMission;
            }
            nextMissionId = AppControl.i.PlayerData.Missions[currentMission.mission.id].id;
        }

        float completedMissionCount = (float)StatsModel.i.GetField("MissionCounter");
        float skippedMissionCount = (float)StatsModel.i.GetField("MissionSkips");
        // MissionCounter includes skipped missions, so subtracting MissionSkips gives the number
        // actually completed; for example MissionCounter 12 and MissionSkips 2 give 10.
        int totalMissions = Mathf.RoundToInt(completedMissionCount - skippedMissionCount);

        // Every entry other than the one with the next id is deactivated, and the next one starts
        // at zero progress.
        foreach (OMission m in AppControl.i.PlayerData.Missions)
        {
            if (m.id == nextMissionId)
            {
                SetField("IsActive", true, m.id);
                SetField("Progress", 0, m.id);
            }
            else
            {
                SetField("IsActive", false, m.id);
            }
        }

        // The very first mission is not counted; after that each switch adds one to both counts. A
        // completion from 12 and 2 reports 13 to the leaderboard and 11 completed, which gives 100
        // percent toward the ten-mission achievement and 44 percent toward the 25-mission one.
        // Skips still raise the leaderboard score but report no achievement progress.
        if (currentMission != null)
        {

            completedMissionCount++;
            totalMissions++;
            StatsModel.i.SetField("MissionCounter", completedMissionCount);
            SocialApi.i.ReportScore(System.Convert.ToInt64(completedMissionCount), SocialApi.LEADERBOARD_MISSIONS_ID);
            if (!skipped)
            {
                SocialApi.i.ReportAchievementProgress(SocialApi.ACHIEVEMENT_MISSION10, Mathf.Min(100f, totalMissions / 10f * 100f));
                SocialApi.i.ReportAchievementProgress(SocialApi.ACHIEVEMENT_MISSION25, Mathf.Min(100f, totalMissions / 25f * 100f));
                SocialApi.i.ReportAchievementProgress(SocialApi.ACHIEVEMENT_MISSION50, Mathf.Min(100f, totalMissions / 50f * 100f));
            }
        }

        // A redeem code is requested for the completed count and is stored under that count only
        // when one comes back.
        string redeemCode = RedeemCodeModel.i.GenerateRedeemCode(totalMissions);

        if (!string.IsNullOrEmpty(redeemCode))
        {
            RedeemCodeModel.i.SetField("RedeemCode", redeemCode, totalMissions);
        }

        // Clearing CurrentMissionFinished lets CheckMissionStatus detect when the new mission is
        // completed.
        StatsModel.i.SetField("missionInfoPopup", false);
        StatsModel.i.SetField("CurrentMissionFinished", false);
        EventControl.i.TriggerEvent("MissionCreated");

        return GetMissionInfo();
    }

    /// <summary>
    /// With create false this only reports status and marks completion. With create true it also
    /// starts a mission when none is active and moves on once the current one is finished.
    /// </summary>
    public MissionInfo CheckMissionStatus(bool create = false)
    {
        MissionInfo info = GetMissionInfo();

        if (info == null)
        {
            if (create == true)
            {
                info = CreateMission();
            }
            else
            {
                return null;
            }
        }

        // The flag keeps a finished mission from being counted twice: the first call that sees
        // progress at or above the goal raises Counter and MissionFinished once, and later calls
        // skip that branch until CreateMission clears the flag. On the last mission CreateMission
        // returns early, so the flag stays set.
        bool missionFinished = System.Convert.ToBoolean(StatsModel.i.GetField("CurrentMissionFinished"));

        if (info.progress >= info.goal && missionFinished == false)
        {
            StatsModel.i.SetField("CurrentMissionFinished", true);
            SetField("Counter", info.mission.Counter + 1, info.mission.id);
            EventControl.i.TriggerEvent("MissionFinished");
            if (create == true)
            {
                info = CreateMission();
            }
        }
        else if (missionFinished == true)
        {
            if (create == true)
            {
                info = CreateMission();
            }
        }

        return info;
    }

    public MissionInfo GetMissionInfo()
    {
        OMission currentMission = null;

        foreach (OMission mission in AppControl.i.PlayerData.Missions)
        {
            if (mission.IsActive == true)
            {
                currentMission = mission;
                break;
            }
        }

        if (currentMission == null)
        {
            return null;
        }

        float missionProgress = currentMission.Progress;
        float missionCounter = (float)StatsModel.i.GetField("MissionCounter");
        // The goal grows with each past run of the mission: Goal 10, GoalMulti 0.5 and Counter 2
        // give 10 + 10 * 0.5 * 2 = 20.
        float missionGoal = currentMission.Goal + (currentMission.Goal * currentMission.GoalMulti * currentMission.Counter);

        MissionInfo info = new MissionInfo();
        info.mission = currentMission;
        info.progress = missionProgress;
        info.goal = missionGoal;
        info.missionCounter = missionCounter;

        // The locale key joins tag and type, adds _Player for a mission bound to one player and _s
        // when the goal is exactly 1, then is lowercased; tag T, type X, PlayerId 3 and goal 1
        // give t_x_player_s.
        string missionText = string.Empty;

        if (currentMission.PlayerId <= 0)
        {
            missionText = currentMission.Tag + "_" + currentMission.missionType;
        }
        else
        {
            missionText = currentMission.Tag + "_" + currentMission.missionType + "_Player";
        }

        if (info.goal == 1)
        {
            missionText += "_s";
        }

        OPlayer player = null;

        if (currentMission.PlayerId > 0)
        {
            player = PlayerModel.i.GetPlayerById(currentMission.PlayerId);
        }

        info.description = LocaleModel.i.GetText(missionText.ToLower());
        // Placeholders are filled in: %g with the goal, %c with the progress and, for a
        // player-bound mission, %p with that player's name.
        info.description = info.description.Replace("%g", info.goal.ToString()).Replace("%c", info.progress.ToString());
        if (player != null)
        {
            info.description = info.description.Replace("%p", player.PlayerName);
        }

        string missionString = string.Empty;

        // %s is filled only for the daily and weekly beat tags, using the highscore stat that
        // matches the mission's move mode; for any other tag it becomes empty.
        switch (info.mission.Tag)
        {
            case OMission.MissionTag.BeatDaily:

                if (currentMission.moveMode == OPlayer.MoveMode.Static)
                {
                    missionString = System.Convert.ToString(StatsModel.i.GetField("HighscoreDailyStatic"));
                }
                else if (currentMission.moveMode == OPlayer.MoveMode.Move)
                {
                    missionString = System.Convert.ToString(StatsModel.i.GetField("HighscoreDailyMove"));
                }
                else
                {
                    missionString = System.Convert.ToString(StatsModel.i.GetField("HighscoreDaily"));
                }

                break;
            case OMission.MissionTag.BeatWeekly:

                if (currentMission.moveMode == OPlayer.MoveMode.Static)
                {
                    missionString = System.Convert.ToString(StatsModel.i.GetField("HighscoreWeeklyStatic"));
                }
                else if (currentMission.moveMode == OPlayer.MoveMode.Move)
                {
                    missionString = System.Convert.ToString(StatsModel.i.GetField("HighscoreWeeklyMove"));
                }
                else
                {
                    missionString = System.Convert.ToString(StatsModel.i.GetField("HighscoreWeekly"));
                }

                break;
        }

        info.description = info.description.Replace("%s", missionString);
        info.description = info.description.Replace("%val1", info.mission.Val1.ToString());

        // The next unlockable player is looked up with the info filled so far; -1 marks that no
        // such player is left.
        OPlayer p = PlayerModel.i.GetNextUnlockable(info);

        if (p != null)
        {
            info.nextUnlock = p.MissionsNeededUnlock;
        }
        else
        {
            info.nextUnlock = -1;
        }
        return info;
    }

    public string ToJSON()
    {
        JSONClass rootJson = new JSONClass();

        foreach (var d in AppControl.i.PlayerData.Missions)
        {
            JSONClass j = d.ToJSON();
            rootJson.Add(j);
        }

        return rootJson.ToString();
    }

    /// <summary>
    /// Finds the first mission with the id and converts the value to the field's type. A missing
    /// field name logs both errors below in dev.
    /// </summary>
    public void SetField(string field, object value, int id = 1)
    {
        foreach (OMission ds in AppControl.i.PlayerData.Missions)
        {
            if (ds.id == id)
            {
                try
                {
                    System.Reflection.FieldInfo fi = ds.GetType().GetField(field);
                    fi.SetValue(ds, System.Convert.ChangeType(value, fi.FieldType));
                    return;
                }
                catch (System.NullReferenceException)
                {
                    if (AppControl.i.env == AppControl.Environment.dev)
                    {
                        Debug.LogError("MissionModel SetField(" + field + "," + value + "," + id + ") NullReferenceException!");
                    }
                    break;
                }
            }
        }

        if (AppControl.i.env == AppControl.Environment.dev)
        {
            Debug.LogError("MissionModel SetField(" + field + "," + value + "," + id + ") not found!");
        }
    }

    public object GetField(string field, int id = 1)
    {
        foreach (OMission ds in AppControl.i.PlayerData.Missions)
        {
            if (ds.id == id)
            {
                try
                {
                    return ds.GetType().GetField(field).GetValue(ds);
                }
                catch (System.NullReferenceException)
                {
                    if (AppControl.i.env == AppControl.Environment.dev)
                    {
                        Debug.LogError("MissionModel GetField(" + field + "," + id + ") field not found!");
                    }
                    return null;
                }
            }
        }

        if (AppControl.i.env == AppControl.Environment.dev)
        {
            Debug.LogWarning("MissionModel GetField(" + field + "," + id + ") entry not found!");
        }

        return null;
    }

    #endregion
}
