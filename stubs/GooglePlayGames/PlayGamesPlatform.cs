// Stands in for the Google Play Games plugin (GooglePlayGames, GooglePlayGames.BasicApi). A plain
// stand-in written for this project: the platform is the SocialPlatforms stand-in (Local) that
// keeps what is reported; Activate makes it Social.Active.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : Local
    {
        static PlayGamesPlatform instance;
        static PlayGamesPlatform() { StandIn.Resetting += () => { instance = null; DebugLogEnabled = false; }; }

        public static bool DebugLogEnabled { get; set; }
        public static PlayGamesPlatform Instance => instance ?? (instance = new PlayGamesPlatform());

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            Instance.Log("activated as Social.Active");
            return Instance;
        }

        public void ShowLeaderboardUI(string leaderboardId) => Shown("leaderboard " + leaderboardId);

        public void LoadScores(string leaderboardId, LeaderboardStart start, int rowCount, LeaderboardCollection collection,
            LeaderboardTimeSpan timeSpan, Action<LeaderboardScoreData> callback)
        {
            // Only one player reports here, so every collection and start give the same list.
            DateTime since = timeSpan == LeaderboardTimeSpan.Daily ? DateTime.Today
                : timeSpan == LeaderboardTimeSpan.Weekly ? DateTime.Today.AddDays(-7) : DateTime.MinValue;
            bool valid = !string.IsNullOrEmpty(leaderboardId) && localUser.authenticated;
            IScore[] scores = valid ? Kept(leaderboardId, since) : new IScore[0];
            Log("scores of '" + leaderboardId + "' loaded: " + (valid ? scores.Length + " score(s)" : "invalid"));
            callback?.Invoke(new LeaderboardScoreData {
                Valid = valid, ApproximateCount = (ulong)scores.Length, Scores = scores.Take(rowCount).ToArray() });
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    public enum LeaderboardStart { TopScores = 1, PlayerCentered = 2 }
    public enum LeaderboardCollection { Public = 1, Social = 2 }
    public enum LeaderboardTimeSpan { Daily = 1, Weekly = 2, AllTime = 3 }

    public class LeaderboardScoreData
    {
        public bool Valid { get; internal set; }
        public ulong ApproximateCount { get; internal set; }
        public IScore[] Scores { get; internal set; }
    }
}
