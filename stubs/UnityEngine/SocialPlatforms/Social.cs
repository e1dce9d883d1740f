// Stands in for Unity's social API (UnityEngine.Social, UnityEngine.SocialPlatforms and
// UnityEngine.SocialPlatforms.GameCenter). A plain stand-in written for this project: the platform
// (Local, and Play Games built on it) signs in at once, keeps the scores and achievement progress
// reported, reads them back, and records the UI it was asked to show; everything is logged.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        static ISocialPlatform active;
        static Social() { StandIn.Resetting += () => active = null; }

        // Until a platform is activated: a Local one.
        public static ISocialPlatform Active { get => active ?? (active = new Local()); set => active = value; }
        public static ILocalUser localUser => Active.localUser;
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) => Active.ReportProgress(achievementID, progress, callback);
        public static void LoadAchievements(Action<IAchievement[]> callback) => Active.LoadAchievements(callback);
        public static void ReportScore(long score, string board, Action<bool> callback) => Active.ReportScore(score, board, callback);
        public static void ShowAchievementsUI() => Active.ShowAchievementsUI();
        public static void ShowLeaderboardUI() => Active.ShowLeaderboardUI();
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
        bool authenticated { get; }
    }

    /// <summary>
    /// This interface is empty in this stub, so a loaded achievement's values are readable only
    /// through its ToString; Unity's IAchievement exposes id, percentCompleted, completed, hidden
    /// and lastReportedDate.
    /// </summary>
    public interface IAchievement
    {
    }

    /// <summary>
    /// Only the value and date are kept in this stub, while Unity's IScore also has leaderboardID,
    /// userID, rank, formattedValue and ReportScore.
    /// </summary>
    public interface IScore
    {
        long value { get; }
        DateTime date { get; }
    }

    public interface ILeaderboard { }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void LoadAchievements(Action<IAchievement[]> callback);
        void ReportScore(long score, string board, Action<bool> callback);
        void ShowAchievementsUI();
        void ShowLeaderboardUI();
    }

    public class Local : ISocialPlatform
    {
        class User : ILocalUser
        {
            public bool authenticated { get; private set; }
            public void Authenticate(Action<bool> callback) { authenticated = true; callback?.Invoke(true); }
        }

        class Achievement : IAchievement
        {
            public string id { get; set; }
            public double percentCompleted { get; set; }
            public bool completed => percentCompleted >= 100;
            public override string ToString() => id + " - " + percentCompleted + "%" + (completed ? " (completed)" : "");
        }

        class Score : IScore
        {
            public long value { get; set; }
            public DateTime date { get; set; }
        }

        readonly User user = new User();
        public ILocalUser localUser => user;

        // The stand-in's own, host-facing (not the SDK's): the scores reported per board (in
        // order), the progress per achievement, and the UI shown ("leaderboards", "achievements",
        // "leaderboard <id>").
        public readonly Dictionary<string, List<IScore>> StandInScores = new Dictionary<string, List<IScore>>();
        public readonly Dictionary<string, double> StandInProgress = new Dictionary<string, double>();
        public readonly List<string> StandInShown = new List<string>();

        protected void Log(string text) => Debug.Log(GetType().Name + " stand-in: " + text);

        bool SignedIn(string what)
        {
            if (!user.authenticated) Log(what + " refused: not signed in");
            return user.authenticated;
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            bool ok = SignedIn("progress of " + achievementID);
            if (ok)
            {
                // Achievements do not go back.
                StandInProgress[achievementID] = Math.Max(progress, StandInProgress.TryGetValue(achievementID, out double p) ? p : 0);
                Log("achievement " + achievementID + " at " + StandInProgress[achievementID] + "%");
            }
            callback?.Invoke(ok);
        }

        public void LoadAchievements(Action<IAchievement[]> callback) =>
            callback?.Invoke(StandInProgress.Select(kv => (IAchievement)new Achievement { id = kv.Key, percentCompleted = kv.Value }).ToArray());

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            bool ok = SignedIn("score for " + board);
            if (ok)
            {
                if (!StandInScores.TryGetValue(board, out List<IScore> list)) StandInScores[board] = list = new List<IScore>();
                list.Add(new Score { value = score, date = DateTime.Now });
                Log("score " + score + " reported to " + board);
            }
            callback?.Invoke(ok);
        }

        /// <summary>The board's scores reported since the given time, best first.</summary>
        protected IScore[] Kept(string board, DateTime since) =>
            StandInScores.TryGetValue(board ?? "", out List<IScore> list)
                ? list.Where(s => s.date >= since).OrderByDescending(s => s.value).ToArray() : new IScore[0];

        public void ShowAchievementsUI() => Shown("achievements");
        public void ShowLeaderboardUI() => Shown("leaderboards");

        protected void Shown(string what)
        {
            StandInShown.Add(what);
            Log("showing " + what);
        }
    }
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
    public class GameCenterPlatform : Local
    {
        // The stand-in's own, host-facing (not Unity's): what ShowDefaultAchievementCompletionBanner set.
        public static bool StandInCompletionBanner { get; private set; }
        static GameCenterPlatform() { StandIn.Resetting += () => StandInCompletionBanner = false; }

        /// <summary>
        /// This stub only records the value, while on iOS Unity's call makes Game Center show its
        /// own banner when an achievement completes.
        /// </summary>
        public static void ShowDefaultAchievementCompletionBanner(bool value)
        {
            StandInCompletionBanner = value;
            Debug.Log("GameCenterPlatform stand-in: completion banner " + (value ? "on" : "off"));
        }

        /// <summary>Clears the achievement progress kept by the active platform.</summary>
        public static void ResetAllAchievements(Action<bool> callback)
        {
            // This clears the progress of whatever Local-based platform is active, not only a Game
            // Center one, while Unity's call resets the player's achievements on Game Center.
            var platform = Social.Active as Local;
            platform?.StandInProgress.Clear();
            Debug.Log("GameCenterPlatform stand-in: achievements reset");
            callback?.Invoke(platform != null);
        }
    }
}
