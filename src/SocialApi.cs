/*
 * Wraps Unity's Social API with Google Play Games as the active platform, in a singleton that is
 * built on first use of SocialApi.i. Building it activates Play Games, with debug logging on in
 * dev, and then starts player sign-in. A successful sign-in loads the achievements so they can be
 * logged. Other methods report achievement progress and scores against the id constants below, or
 * open leaderboard and achievement screens. Each result is only logged in the dev environment, so
 * callers never learn whether a report succeeded.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms.GameCenter;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;

// Collects data for the leaderboard and the achievements
public class SocialApi
{
	/// <summary>
	/// Opaque achievement ids, passed as achievementID to ReportAchievementProgress.
	/// </summary>
	public const string ACHIEVEMENT_CHAIN2 = "CgkIzOi_7swTEAIQBQ";
	public const string ACHIEVEMENT_CHAIN3 = "CgkIzOi_7swTEAIQBg";
	public const string ACHIEVEMENT_CHAIN4 = "CgkIzOi_7swTEAIQBw";
	public const string ACHIEVEMENT_CHAIN5 = "CgkIzOi_7swTEAIQCA";
	public const string ACHIEVEMENT_PERFECT10 = "CgkIzOi_7swTEAIQCQ";
	public const string ACHIEVEMENT_PERFECT25 = "CgkIzOi_7swTEAIQCg";
	public const string ACHIEVEMENT_PERFECT50 = "CgkIzOi_7swTEAIQCw";
	public const string ACHIEVEMENT_PERFECT100 = "CgkIzOi_7swTEAIQDA";
	public const string ACHIEVEMENT_SWEET10 = "CgkIzOi_7swTEAIQDQ";
	public const string ACHIEVEMENT_SWEET50 = "CgkIzOi_7swTEAIQDg";
	public const string ACHIEVEMENT_SWEET100 = "CgkIzOi_7swTEAIQDw";
	public const string ACHIEVEMENT_SWEET250 = "CgkIzOi_7swTEAIQEA";
	public const string ACHIEVEMENT_HARD25 = "CgkIzOi_7swTEAIQEQ";
	public const string ACHIEVEMENT_HARD50 = "CgkIzOi_7swTEAIQEg";
	public const string ACHIEVEMENT_HARD100 = "CgkIzOi_7swTEAIQEw";
	public const string ACHIEVEMENT_MISSION10 = "CgkIzOi_7swTEAIQFA";
	public const string ACHIEVEMENT_MISSION25 = "CgkIzOi_7swTEAIQFQ";
	public const string ACHIEVEMENT_MISSION50 = "CgkIzOi_7swTEAIQFg";
	public const string ACHIEVEMENT_BANDE5 = "CgkIzOi_7swTEAIQFw";
	public const string ACHIEVEMENT_BANDE10 = "CgkIzOi_7swTEAIQGA";
	public const string ACHIEVEMENT_BANDE25 = "CgkIzOi_7swTEAIQGQ";
	public const string ACHIEVEMENT_BANDE50 = "CgkIzOi_7swTEAIQGg";
	public const string ACHIEVEMENT_ROLL10 = "CgkIzOi_7swTEAIQHw";
	public const string ACHIEVEMENT_ROLL100 = "CgkIzOi_7swTEAIQIA";
	public const string ACHIEVEMENT_ROLL500 = "CgkIzOi_7swTEAIQIQ";
	public const string ACHIEVEMENT_FREEZE5 = "CgkIzOi_7swTEAIQIg";
	public const string ACHIEVEMENT_FREEZE25 = "CgkIzOi_7swTEAIQIw";
	public const string ACHIEVEMENT_FREEZE100 = "CgkIzOi_7swTEAIQJA";
	public const string ACHIEVEMENT_FREEZE500 = "CgkIzOi_7swTEAIQJQ";
	public const string ACHIEVEMENT_TOT10 = "CgkIzOi_7swTEAIQGw";
	public const string ACHIEVEMENT_TOT50 = "CgkIzOi_7swTEAIQHA";
	public const string ACHIEVEMENT_TOT100 = "CgkIzOi_7swTEAIQHQ";
	public const string ACHIEVEMENT_TOT1000 = "CgkIzOi_7swTEAIQHg";

	/// <summary>
	/// Opaque leaderboard ids for ReportScore and ShowLeaderboardByID.
	/// </summary>
	public const string LEADERBOARD_ID = "CgkIzOi_7swTEAIQAg";
	public const string LEADERBOARD_FREEZE_ID = "CgkIzOi_7swTEAIQBA";
	public const string LEADERBOARD_MOVE_ID = "CgkIzOi_7swTEAIQAw";
	public const string LEADERBOARD_FREEZESMASH_ID = "CgkIzOi_7swTEAIQJw";
	public const string LEADERBOARD_MOVESMASH_ID = "CgkIzOi_7swTEAIQJg";
	public const string LEADERBOARD_MISSIONS_ID = "CgkIzOi_7swTEAIQKA";

	static SocialApi instance;

	/// <summary>
	/// The constructor is private, so the only way to get an instance is SocialApi.i. Activate must
	/// run before Authenticate: it makes Play Games the platform behind Social, so that
	/// Social.localUser and the later reports go through it.
	/// </summary>
	SocialApi ()
	{
		if (AppControl.i.env == AppControl.Environment.dev) {
			// This is set before Activate so that logging also covers activation.
			GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = true;
		}
		GooglePlayGames.PlayGamesPlatform.Activate ();

		Authenticate();
	}

	// Initializes once and gets the SocialApi.i
	public static SocialApi i
	{
		// The first access builds the instance, which activates the platform and starts sign-in.
		// Later accesses reuse the same instance.
		get { if(instance == null) { instance = new SocialApi();} return instance; }
	}

	// Authenticate Player with chosen platform
	public void Authenticate ()
	{
		// Authentication is asynchronous and the lambda runs later with the result, so reports
		// made right after construction can run before the player is signed in.
		Social.localUser.Authenticate((bool success) =>
		{
			if (success)
			{
				if (AppControl.i.env == AppControl.Environment.dev) {
					Debug.Log ("SocialApi Authentication successful");
				}
				Social.LoadAchievements (AchievementsLoaded);
				// The completion banner applies to Game Center on iOS.
				GameCenterPlatform.ShowDefaultAchievementCompletionBanner (true);
			} else {
				if (AppControl.i.env == AppControl.Environment.dev) {
					Debug.Log ("SocialApi Authentication failed");
				}
			}
		});
	}

	// Log achievements for testing
	void AchievementsLoaded(IAchievement[] entries)
	{
		// An empty array is logged as an error. Otherwise the count is logged, and then each entry
		// with its index.
		if (entries.Length == 0)
		{
			if (AppControl.i.env == AppControl.Environment.dev) {
				Debug.Log ("Error: no achievements found");
			}
		} else {
			if (AppControl.i.env == AppControl.Environment.dev) {
				Debug.Log ("Got " + entries.Length + " achievements");
			}

			for (int i = 0; i <= entries.Length - 1; i++) {
				if (AppControl.i.env == AppControl.Environment.dev) {
					Debug.Log (i + ": " + entries[i]);
				}
			}
		}
	}

	// Report a progress towards an achievement
	public void ReportAchievementProgress (string achievementID, double progress)
	{
		// play games
		Social.ReportProgress(achievementID, progress, (bool result) => 
		{
			// Unity's Social API reads progress as a percentage, so 100.0 completes the
			// achievement. A false result is only logged.
			if (result)
			{
				if (AppControl.i.env == AppControl.Environment.dev) {
					Debug.Log ("Successfully reported achievement progress (" + achievementID + " ; " + progress + ")");
				}
			} else
			{
				if (AppControl.i.env == AppControl.Environment.dev) {
					Debug.Log ("Failed to report achievement");
				}
			}
		});
	}

	// Reset Achievements
	public void ResetAchievements()
	{
		// This reset goes through Game Center only, not through Social or Play Games.
		GameCenterPlatform.ResetAllAchievements ((bool resetResult) => 
		{
			if (AppControl.i.env == AppControl.Environment.dev) {
				Debug.Log (resetResult ? "Reset done." : "Reset failed.");
			}
		});
	}

	// Report the player score
	public void ReportScore (long score, string leaderboardID)
	{
		// The score is reported as a long to the given leaderboard id. Success or failure is only
		// logged.
		Social.ReportScore (score, leaderboardID, (bool success) =>
		{
			if (success)
			{
				if (AppControl.i.env == AppControl.Environment.dev) {
					Debug.Log ("Reported score successfully (" + leaderboardID + " ; " + score + ")");
				}
			} else
			{
				if (AppControl.i.env == AppControl.Environment.dev) {
					Debug.Log ("Failed to report score");
				}
			}
		});
	}

	// Display the Leaderboards for the supported platforms
	public void ShowLeaderboard()
	{
		Social.ShowLeaderboardUI ();
	}

	public void ShowAchievements(){
		Social.ShowAchievementsUI ();
	}

	// Open a Leaderboard's UI with it's id
	public void ShowLeaderboardByID (string leaderboardID)
	{
		// PlayGamesPlatform.Instance is called directly because Social.ShowLeaderboardUI takes no
		// id. This opens a single leaderboard.
		PlayGamesPlatform.Instance.ShowLeaderboardUI (leaderboardID);
	}

	public void LoadScores()
	{
		string mStatus;
		// Requests up to 100 public, all-time scores centred on the player. The callback writes a
		// status text into a local variable.
		PlayGamesPlatform.Instance.LoadScores (
			string.Empty,
			LeaderboardStart.PlayerCentered,
			100,
			LeaderboardCollection.Public,
			LeaderboardTimeSpan.AllTime,
			(LeaderboardScoreData data) => {
				mStatus = "Leaderboard data valid: " + data.Valid;
				mStatus += "\n approx:" + data.ApproximateCount + " have " +
					data.Scores.Length;
			});
	}

	public void LoadUsers(ILeaderboard lb){
	}
}
