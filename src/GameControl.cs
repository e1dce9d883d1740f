/*
 * Runs one round of a catch-the-collectable game as a Unity component. Start instantiates the
 * player prefab for the active player's move mode, loads stored stats and records, and counts the
 * round toward the current mission. Each frame, Update handles pause and jump input, advances
 * timed missions and fades the screen as the collectable rises. It also spawns collectables one at
 * a time through checkSpawnCollectable, SpawnCollectable and StartCollectableMovement, with
 * isSpawning blocking a second spawn meanwhile. ChangeScore scores each catch and feeds mission
 * counters, and UpdateScore announces passed records; GameOver leads to ShowGameOver, which saves
 * stats, reports leaderboards and achievements, and returns to the main menu.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using UnityEngine.SceneManagement;
using TMPro;
using UnityEngine.EventSystems;

/// <summary>
/// Round state lives in private fields that no method here sets back to its start value (score,
/// timePlayed, the lifetime counters), so a fresh round starts only by reloading the scene, as
/// Restart does.
/// </summary>
public class GameControl : MonoBehaviour
{
	public string jumpButton = "Fire1";          // The name of the input axis for jumping.
	public string pauseButton = "Cancel";        // The name of the input axis for pausing.
	public string confirmButton = "Submit";        // The name of the input axis for confirm.
	public string playerTag = "Player";

	/// <summary>
	/// Update re-applies this as Time.timeScale every frame while not paused, so any other change
	/// to the time scale is overwritten outside pause.
	/// </summary>
	public float gameSpeed = 1f;
	/// <summary>
	/// Added to scoreMultiplier after each perfect hit; with a step of 1, the first perfect hit of
	/// a chain gets +0, the second +1 and the third +2.
	/// </summary>
	public float scoreMultiplierStep = 1f;
	/// <summary>
	/// Extra points for a perfect hit scored while score is still 0, which is the first catch of
	/// the round.
	/// </summary>
	public float PerfectStartBonus = 3f;

	/// <summary>
	/// Last scale given to a spawned collectable's first child; a new scale from AppControl is
	/// applied only when it differs from this one.
	/// </summary>
	private float currentCollectableScale = 1f;
	/// <summary>
	/// Chain bonus added to each perfect hit; it grows by scoreMultiplierStep per perfect hit and
	/// drops to 0 on any other catch.
	/// </summary>
	private float scoreMultiplier = 0f;
	/// <summary>
	/// Height band for the first child of the current collectable: above FadeDistanceFrom the
	/// screen fade starts and a catch counts as HitLastMinute, and the fade reaches FadeMax at
	/// FadeDistanceTo.
	/// </summary>
	public float FadeDistanceFrom = 2f;
	public float FadeDistanceTo = 4.6f;
	public float FadeMax = 1f;
	/// <summary>
	/// Kept whole, because ChangeScore stores Mathf.Ceil of each new total.
	/// </summary>
	public float score = 0f;
	/// <summary>
	/// Score as of the previous UpdateScore call; each record check needs oldScore below and score
	/// at or above a threshold, so each record is announced only on the update that crosses it.
	/// </summary>
	public float oldScore = 0f;
	public AudioClip Music;
	public AudioClip soundGameOver;

	public ShowFinishedMission MissionFinish;
	public ShowPerfectHitText PerfectHitText;
	public FlashScreen ScreenFlash;
	public FadeScreen ScreenFade;

	public Transform gameCanvas;
	public Transform pauseCanvas;
	public Transform gameOverCanvas;
	public Transform Hindernis;
	/// <summary>
	/// checkSpawnCollectable spawns only while this is null; Unity's overloaded == also reports a
	/// destroyed object as null.
	/// </summary>
	private Transform currentCollectable;
	public UpdateScore scoreUpdate;

	public GameObject StartCollectable;

	private GameObject playerObject;
	private Player playerScript;
	private OPlayer pObj;
	/// <summary>
	/// ChangeScore reads type and point ranges from it, and SpawnCollectable reads the previous one
	/// before replacing it.
	/// </summary>
	private Collectable collectableScript;
	/// <summary>
	/// A hard type here makes the next spawn wait longer; the geschenk default means the first
	/// spawn of a round is not delayed as if after a hard one.
	/// </summary>
	private Collectable.CollectableType latestCollectableType = Collectable.CollectableType.geschenk; // default startwert

	/// <summary>
	/// Stored records, read once in Start and raised in ShowGameOver; UpdateScore compares the live
	/// score with the ones for the active mode.
	/// </summary>
	private float highScore = 0f;
	private float highScoreStatic = 0f;
	private float highScoreMove = 0f;
	private float highScoreStaticSmash = 0f;
	private float highScoreMoveSmash = 0f;
	private float highScoreLevel = 0f;
	private float highScoreStaticLevel = 0f;
	private float highScoreMoveLevel = 0f;

	private float highScoreDaily = 0f;
	private float highScoreDailyStatic = 0f;
	private float highScoreDailyMove = 0f;
	private float highScoreWeekly = 0f;
	private float highScoreWeeklyStatic = 0f;
	private float highScoreWeeklyMove = 0f;

	/// <summary>
	/// Scores of the previous round; UpdateScore uses the one for the active mode as one more
	/// threshold to announce.
	/// </summary>
	private float latestScore = 0f;
	private float latestScoreMove = 0f;
	private float latestScoreStatic = 0f;

	/// <summary>
	/// Set at the start of ShowGameOver; from then on Update only listens for restart and menu
	/// input.
	/// </summary>
	private bool isGameOver = false;
	/// <summary>
	/// Set by Pause and cleared by Unpause; while true, Update skips timing, spawning, jumping and
	/// the fade.
	/// </summary>
	private bool isPaused;
	/// <summary>
	/// True from the start of SpawnCollectable until StartCollectableMovement starts the movement,
	/// so Update does not start a second spawn coroutine meanwhile.
	/// </summary>
	private bool isSpawning = false;

	/// <summary>
	/// Replaced in Start, when a SplashChain chain breaks, in GameOver and in ShowGameOver.
	/// </summary>
	private MissionInfo currentMission;
	/// <summary>
	/// Seconds of unpaused play, counted only once score is above 0, for the SecondsPlayed mission.
	/// </summary>
	private float timePlayed = 0f;

	/// <summary>
	/// Number of collectables spawned this round; it drives the scale, speed, jump power and random
	/// pick of each new spawn.
	/// </summary>
	private float countCollectables = 0f;
	/// <summary>
	/// Raw points of the latest catch, possibly fractional; AddPoints rounds it up for the text and
	/// the Points mission.
	/// </summary>
	private float addPoints = 0f;
	/// <summary>
	/// Length of the current run of consecutive perfect hits; 0 after any other catch.
	/// </summary>
	private int perfectHitCount = 0;
	/// <summary>
	/// Longest run this round, used by ReportAchievements for the chain achievements.
	/// </summary>
	private float perfectHitCountHighest = 0f;
	public int PerfectHitCount {
		get { return perfectHitCount; }
	}
	public float AddPoints {
		get { return Mathf.Ceil(addPoints); }
	}
	/// <summary>
	/// Lifetime totals, loaded in Start, raised during the round and written back in ShowGameOver;
	/// ReportAchievements checks these totals.
	/// </summary>
	private float sweetsHit = 0;
	private float hardsHit = 0;
	private float bandeHit = 0;
	private float perfectHits = 0;
	private float rollPlayed = 0;
	private float freezePlayed = 0;
	private float rollPlayedLevel = 0;
	private float freezePlayedLevel = 0;

	public OPlayer PObj
	{
		get { return pObj; }
	}

	public MissionInfo CurrentMission
	{
		get { return currentMission; }
	}
	/// <summary>
	/// Shows progress for SecondsPlayed and CollectInSeconds missions; its parent is hidden for
	/// every other mission.
	/// </summary>
	public TextMeshPro CounterText;
	/// <summary>
	/// Set in SpawnCollectable when the previous collectable was of type geschenk and the start
	/// collectable is no longer used; until then a perfect hit shows the PerfectStart text and
	/// counts toward the PerfectStart mission.
	/// </summary>
	private bool startSplashDone = false;
	private float countSeconds = 0f;
	/// <summary>
	/// Never incremented in this class; it comes in through the CountCollects setter and is
	/// compared with the CollectInSeconds goal in Update.
	/// </summary>
	private float countCollects = 0f;
	public float CountCollects {
		get { return countCollects; }
		set { countCollects = value; }
	}
	public float CountSeconds {
		get { return countSeconds; }
		set { countSeconds = value; }
	}
	/// <summary>
	/// Lets the CollectPointsInGames update fire at most once per round.
	/// </summary>
	private bool CollectPointsInGamesDone = false;

	/// <summary>
	/// Reads PlayerModel, StatsModel, LevelStatsModel, SettingsModel and MissionModel before the
	/// first frame; StatsModel and SettingsModel fields use id 1, LevelStatsModel fields the active
	/// player's id.
	/// </summary>
	void Start()
	{
		// Music handling
		// Music
		if (SoundControl.i.MusicObject.clip != Music)
		{
			// The clip is only reassigned and restarted when a different one is set, so a reload
			// with the same music does not restart it.
			SoundControl.i.MusicObject.clip = Music;
			SoundControl.i.MusicObject.Play();
		}

		AppControl.i.ResetCollectableSpawn();

		// The player's move mode decides which prefab is loaded and whether Blocks and Hindernis
		// objects are shown.
		pObj = PlayerModel.i.GetActivePlayer();

		if (pObj.CurrentMode == OPlayer.MoveMode.Static) {
			// If Resources.Load finds no prefab under this name, Instantiate throws and the rest
			// of Start does not run.
			playerObject = Instantiate(Resources.Load("Prefabs/Players/" + pObj.PrefabStatic)) as GameObject;
		} else {
			playerObject = Instantiate(Resources.Load("Prefabs/Players/" + pObj.PrefabMove)) as GameObject;
		}

		// The Player component may sit on a child; ChangeScore later sends PlayPickup to the
		// root's first child.
		playerScript = playerObject.GetComponentInChildren<Player>();

		if (pObj.CurrentMode == OPlayer.MoveMode.Static) {
			// In Static mode every object tagged Blocks is switched off for the round.
			GameObject[] tmpBlocks = GameObject.FindGameObjectsWithTag("Blocks");

			foreach (GameObject tmpObj in tmpBlocks) {
				tmpObj.SetActive(false);
			}
		}

		// Die anderen Canvassen wieder ausschalten.
		if (gameOverCanvas) {
			gameOverCanvas.gameObject.SetActive(false);
		}
		if (pauseCanvas) {
			pauseCanvas.gameObject.SetActive(false);
		}

		if (Hindernis) {
			if (pObj.CurrentMode == OPlayer.MoveMode.Static) {
				Hindernis.gameObject.SetActive(true);
			} else {
				Hindernis.gameObject.SetActive(false);
			}
		}

		// HighScore auslesen
		highScore = (float)StatsModel.i.GetField("Highscore", 1);
		highScoreStatic = (float)StatsModel.i.GetField("HighscoreStatic", 1);
		highScoreMove = (float)StatsModel.i.GetField("HighscoreMove", 1);

		highScoreLevel = (float)LevelStatsModel.i.GetField("Highscore", pObj.id);
		highScoreStaticLevel = (float)LevelStatsModel.i.GetField("HighscoreStatic", pObj.id);
		highScoreMoveLevel = (float)LevelStatsModel.i.GetField("HighscoreMove", pObj.id);

		highScoreDaily = (float)StatsModel.i.GetField("HighscoreDaily", 1);
		highScoreDailyStatic = (float)StatsModel.i.GetField("HighscoreDailyStatic", 1);
		highScoreDailyMove = (float)StatsModel.i.GetField("HighscoreDailyMove", 1);
		highScoreWeekly = (float)StatsModel.i.GetField("HighscoreWeekly", 1);
		highScoreWeeklyStatic = (float)StatsModel.i.GetField("HighscoreWeeklyStatic", 1);
		highScoreWeeklyMove = (float)StatsModel.i.GetField("HighscoreWeeklyMove", 1);

		latestScore = (float)StatsModel.i.GetField("LatestScore", 1);
		latestScoreMove = (float)StatsModel.i.GetField("LatestScoreMove", 1);
		latestScoreStatic = (float)StatsModel.i.GetField("LatestScoreStatic", 1);

		perfectHits = (float)StatsModel.i.GetField("PerfectHits", 1);
		sweetsHit = (float)StatsModel.i.GetField("SweetsHits", 1);
		hardsHit = (float)StatsModel.i.GetField("HardsHits", 1);
		bandeHit = (float)StatsModel.i.GetField("BandeHits", 1);
		rollPlayed = (float)StatsModel.i.GetField("RollPlayed", 1);
		freezePlayed = (float)StatsModel.i.GetField("FreezePlayed", 1);
		rollPlayedLevel = (float)LevelStatsModel.i.GetField("RollPlayed", pObj.id);
		freezePlayedLevel = (float)LevelStatsModel.i.GetField("FreezePlayed", pObj.id);

		int gamesSinceAd = (int)SettingsModel.i.GetField("gamesSinceAd", 1);
		// Counted when a round starts, not when it ends.
		SettingsModel.i.SetField("gamesSinceAd", gamesSinceAd + 1, 1);

		// CheckMissionStatus(true) returns the mission this round counts toward; its own
		// GamesPlayed count is raised and saved before the generic GamesPlayed progress update.
		currentMission = MissionModel.i.CheckMissionStatus(true);
		currentMission.mission.GamesPlayed += 1;
		MissionModel.i.SetField("GamesPlayed", currentMission.mission.GamesPlayed, currentMission.mission.id);

		MissionModel.i.UpdateCurrentMission(OMission.MissionTag.GamesPlayed, 1, pObj.id, pObj.CurrentMode);

		if (CounterText) {
			// SecondsPlayed starts the counter at stored progress over goal, CollectInSeconds at 0
			// over its time limit Val1.
			if (currentMission.mission.Tag == OMission.MissionTag.SecondsPlayed || currentMission.mission.Tag == OMission.MissionTag.CollectInSeconds) {
				CounterText.transform.parent.gameObject.SetActive(true);
				CounterText.color = new Color32(209, 36, 94, 255);

				if (currentMission.mission.Tag == OMission.MissionTag.SecondsPlayed) {
					CounterText.SetText(Mathf.RoundToInt(currentMission.progress) + "/" + currentMission.goal);
				} else if (currentMission.mission.Tag == OMission.MissionTag.CollectInSeconds) {
					CounterText.SetText("0/" + currentMission.mission.Val1);
				}
			} else {
				CounterText.transform.parent.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Losing focus pauses with the menu shown; regaining focus leaves the game paused until the
	/// player unpauses.
	/// </summary>
	private void OnApplicationFocus(bool focusStatus)
	{
		if (!focusStatus && !isPaused) {
			Pause(true);
		} else if (focusStatus && isPaused) {
		}
	}

	/// <summary>
	/// Pauses with the menu unless already paused.
	/// </summary>
	private void OnApplicationPause()
	{
		if (!isPaused) {
			Pause(true);
		}
	}

	private void OnApplicationStart()
	{
	}

	/// <summary>
	/// Keeps the time scale, advances timed missions, then either waits for restart or menu input
	/// after game over, or handles pause, spawning, jumping and the fade.
	/// </summary>
	private void Update()
	{
		// Pause sets timeScale to 0; outside pause this holds it at gameSpeed.
		if (!isPaused && gameSpeed != Time.timeScale) {
			Time.timeScale = gameSpeed;
		}

		if (!isPaused && !isGameOver && currentMission != null && score > 0) {
			// Missionen checken welche die Zeit benötigen
			if (currentMission.mission.Tag == OMission.MissionTag.SecondsPlayed) {
				// ja extra, würde sonst zu oft das Mission-Update aufrufen
				if (Convert.ToInt32(timePlayed + Time.deltaTime) > Convert.ToInt32(timePlayed)) {
					// Convert.ToInt32 rounds to the nearest integer, so this fires once per
					// rounding boundary crossed: with timePlayed 0.49 and deltaTime 0.03, 0.52
					// rounds to 1 and 0.49 to 0, so one second is added.
					MissionModel.i.UpdateCurrentMission(OMission.MissionTag.SecondsPlayed, 1, pObj.id, pObj.CurrentMode);
				}
			}

			// Grows only after the first point, because the enclosing block needs score > 0.
			timePlayed += Time.deltaTime;

			if (CounterText && currentMission.mission.Tag == OMission.MissionTag.SecondsPlayed) {
				// Stored progress plus this round's time gives the shown count; the text stops at
				// the goal, and from then on the counter is green.
				if (Mathf.RoundToInt(timePlayed + currentMission.progress) <= currentMission.goal) {
					CounterText.SetText(Mathf.RoundToInt(timePlayed + currentMission.progress) + "/" + currentMission.goal);
				}

				if (Mathf.RoundToInt(timePlayed + currentMission.progress) >= currentMission.goal) {
					CounterText.color = new Color32(71, 209, 36, 255);
				}
			}
		}

		if (isGameOver) {
			// ... reload the scene when the player hits the confirm button.
			if (Input.GetButtonDown(confirmButton)) {
				Restart();
			}

			if (Input.GetButtonDown(pauseButton)) {
				MainMenu();
			}
		} else {

			// Pause Hanlding
			if (Input.GetButtonDown(pauseButton)) {
				// Toggles pause; after game over the same button leads to the main menu instead.
				if (isPaused) {
					Unpause();
				} else {
					Pause(true);
				}
			}


			if (!isPaused) {
				// Missionen checken welche in der Zeit varieren können
				if (currentMission.mission.Tag == OMission.MissionTag.CollectInSeconds) {
					// The limit Val1 counts down only while fewer than goal items are collected;
					// when countSeconds reaches Val1 it stops and the counter turns red, and when
					// the goal is reached the shown time freezes and turns green.
					if (countCollects < currentMission.goal) {
						if (countSeconds >= currentMission.mission.Val1) {
							if (CounterText) {
								CounterText.color = new Color32(255, 0, 0, 255);
							}
						} else {
							countSeconds += Time.deltaTime;
						}
					}

					if (CounterText && countCollects <= currentMission.goal) {
						CounterText.SetText(Mathf.RoundToInt(countSeconds) + "/" + currentMission.mission.Val1);

						if (countCollects >= currentMission.goal) {
							CounterText.color = new Color32(71, 209, 36, 255);
						}
					}
				}

				// A new collectable is requested only when none is being spawned and the player is
				// not in the air.
				if (!isSpawning && playerScript != null && playerScript.isJumping == false) {
					checkSpawnCollectable();
				}

				// zuerst darf der Screen nicht berührt werden, dann Sprungkraft holen
				if (Input.GetButtonDown(jumpButton))
				{
					// A touch that begins over a UI element this frame cancels the jump, so
					// tapping an on-screen button does not also jump.
					bool useButton = true;
					Touch[] myTouches = Input.touches;
					for (int i = 0; i < myTouches.Length; i++)
					{
						if (myTouches[i].phase == TouchPhase.Began && EventSystem.current.IsPointerOverGameObject(myTouches[i].fingerId))
						{
							useButton = false;
							break;
						}
					}

					if (useButton) {
						if (playerScript) {
							// SendMessage finds the Jump method by name at run time; renaming it
							// breaks jumping without a compile error.
							playerScript.SendMessage("Jump");
						}

						if (score == 0) {
							// Event für das Tutorial feuern
							EventControl.i.TriggerEvent("FirstJump");
						}
					}
				}

				// Background immer weiter fade-en
				if (ScreenFade && currentCollectable && !collectableScript.IsPickedUp)
				{
					// With the defaults 2, 4.6 and 1, a child at y 3.3 leaves 1.3 to go, so fade
					// is 1 - 1.3 / 2.6 = 0.5; at or above 4.6 distanceLeft is clamped to 0 and
					// fade stays at FadeMax.
					if (currentCollectable.GetChild(0).position.y > FadeDistanceFrom)
					{
						float distanceLeft = Mathf.Max(0f, FadeDistanceTo - currentCollectable.GetChild(0).position.y);
						float fade = FadeMax - (distanceLeft / (FadeDistanceTo - FadeDistanceFrom) * FadeMax);

						ScreenFade.SetFade(fade);
					}
				}
			}
		}
	}


	/// <summary>
	/// Scores one catch at collisionPoint and updates every counter tied to it; it reads
	/// currentCollectable and collectableScript, so it needs a spawned collectable to exist.
	/// </summary>
	public void ChangeScore(Vector3 collisionPoint)
	{
		// A catch is perfect only for a geschenk collectable hit above y 0 with x inside the first
		// child's perfectMin to perfectMax range, both ends included.
		bool showPerfectHit = false;

		// y liegt über 0, um zwischen Potstop-Ausschuss zu unterscheiden
		if (collectableScript.collectableType == Collectable.CollectableType.geschenk &&
			collisionPoint.y > 0
			&& collisionPoint.x >= currentCollectable.GetChild(0).GetComponent<Collectable>().perfectMin
			&& collisionPoint.x <= currentCollectable.GetChild(0).GetComponent<Collectable>().perfectMax
		) {
			addPoints = UnityEngine.Random.Range(collectableScript.pointsMin, collectableScript.pointsMax);
			// With 2.3 from the base range, 1.4 from the perfect range and scoreMultiplier 1,
			// addPoints is 4.7, AddPoints shows 5, and a score of 10 becomes Mathf.Ceil(14.7) =
			// 15.
			addPoints += UnityEngine.Random.Range(collectableScript.pointsPerfectMin, collectableScript.pointsPerfectMax) + scoreMultiplier;

			if (score == 0) {
				addPoints += PerfectStartBonus;
			}

			// Raised after use, so it affects the next perfect hit, not this one.
			scoreMultiplier += scoreMultiplierStep;

			perfectHitCount += 1;

			showPerfectHit = true;
			perfectHits++;

			if (PerfectHitText) {
				string textClassic = string.Empty;
				string textBonus = string.Empty;

				// Startsplash zeigen?
				if (!startSplashDone) {
					textClassic = LocaleModel.i.GetText("PerfectStart");
				} else {
					// Klassischer Perfect Hit oder perfect Hit mit Bonus?
					if (PerfectHitCount == 1) {
						textClassic = LocaleModel.i.GetText("PerfectHit").Replace("%s", System.Convert.ToString(PerfectHitCount));
					} else {
						textClassic = LocaleModel.i.GetText("PerfectHitMulti").Replace("%s", System.Convert.ToString(PerfectHitCount));
					}
				}

				// AddPoints is rounded up, so a raw 0.2 counts as 1 and picks the singular text.
				if (AddPoints == 1) {
					textBonus = LocaleModel.i.GetText("PerfectPoint").Replace("%s", System.Convert.ToString(AddPoints));
				} else {
					textBonus = LocaleModel.i.GetText("PerfectPoints").Replace("%s", System.Convert.ToString(AddPoints));
				}

				PerfectHitText.ShowText(textClassic, textBonus, -1, -1);
			}
		} else {
			// The longest chain is recorded when a chain ends on a catch that is not perfect, and
			// at game over.
			if (perfectHitCount > 0 && perfectHitCount > perfectHitCountHighest) {
				perfectHitCountHighest = perfectHitCount;
			}

			// A catch that is not perfect earns only the base range and ends the chain.
			addPoints = UnityEngine.Random.Range(collectableScript.pointsMin, collectableScript.pointsMax);
			scoreMultiplier = 0;
			perfectHitCount = 0;
		}

		if (showPerfectHit)
		{
			// Wenn perfect Start, dann Mission Update anstoßen
			if (!startSplashDone)
			{
				MissionModel.i.UpdateCurrentMission(OMission.MissionTag.PerfectStart, 1, pObj.id, pObj.CurrentMode);
			}

			MissionModel.i.UpdateCurrentMission(OMission.MissionTag.Splash, 1, pObj.id, pObj.CurrentMode);

			if ( ScreenFlash ) {
				ScreenFlash.StartScreenFlash();
			}
		}

		// Wenn ein hit kommt, muss der Ketten Counter hochgezählt werden
		if (perfectHitCount > 0) {
			// A catch that keeps a chain running counts toward SplashChain; one that breaks it
			// refetches the mission and, for a SplashChain mission not marked finished in the
			// stats, resets its progress.
			MissionModel.i.UpdateCurrentMission(OMission.MissionTag.SplashChain, 1, pObj.id, pObj.CurrentMode);
		}
		else if (currentMission.mission.Tag == OMission.MissionTag.SplashChain)
		{
			currentMission = MissionModel.i.CheckMissionStatus(false);
			if (!Convert.ToBoolean(StatsModel.i.GetField("CurrentMissionFinished", 1))) {
				MissionModel.i.ResetCurrentMission();
			}
		}

		if (collectableScript.collectableType == Collectable.CollectableType.sweet) {
			sweetsHit++;
			MissionModel.i.UpdateCurrentMission(OMission.MissionTag.CollectSweet, 1, pObj.id, pObj.CurrentMode);
		}

		if (collectableScript.collectableType == Collectable.CollectableType.hard) {
			hardsHit++;
			MissionModel.i.UpdateCurrentMission(OMission.MissionTag.CollectHard, 1, pObj.id, pObj.CurrentMode);
		}

		// Hit counts each catch, perfect or not.
		MissionModel.i.UpdateCurrentMission(OMission.MissionTag.Hit, 1, pObj.id, pObj.CurrentMode);

		// Letzte Sekunde immer updaten, wird dann von der Mission übernommen
		if (currentCollectable.GetChild(0).position.y > FadeDistanceFrom) {
			// Uses the height where the fade starts, so a catch inside the faded band counts as
			// HitLastMinute.
			MissionModel.i.UpdateCurrentMission(OMission.MissionTag.HitLastMinute, 1, pObj.id, pObj.CurrentMode);
		}

		// UpdateScore runs only if the total changed, so a catch worth 0 triggers no record
		// checks.
		float newScore = Mathf.Ceil( score + addPoints );

		if (score != newScore) {
			score = newScore;
			UpdateScore();
		}

		// Gets the rounded-up value, the same number shown in the perfect-hit text.
		MissionModel.i.UpdateCurrentMission(OMission.MissionTag.Points, Convert.ToInt32(AddPoints), pObj.id, pObj.CurrentMode);

		// WallTouched and BlockTouched are read from the Player as they stand at the moment of the
		// catch.
		if (playerScript.WallTouched) {
			bandeHit++;
			MissionModel.i.UpdateCurrentMission(OMission.MissionTag.Walljump, 1, pObj.id, pObj.CurrentMode);
		}

		if (!playerScript.BlockTouched) {
			MissionModel.i.UpdateCurrentMission(OMission.MissionTag.CollectWithoutBlock, 1, pObj.id, pObj.CurrentMode);
		}

		if (currentCollectable) {
			// Collectable and player both get PlayPickup with the perfect flag, looked up by name
			// through SendMessage.
			currentCollectable.GetChild(0).SendMessage("PlayPickup", showPerfectHit);
		}

		//PlayerObject auch ein Pickup schicken...
		if (playerObject) {
			playerObject.transform.GetChild(0).SendMessage("PlayPickup", showPerfectHit);
		}
	}

	/// <summary>
	/// Shows score and checks four thresholds for the active mode: stored record, daily best,
	/// weekly best and previous round. All of it, including the oldScore update, needs scoreUpdate
	/// to be assigned.
	/// </summary>
	private void UpdateScore()
	{
		if (scoreUpdate)
		{
			scoreUpdate.SetScore(Mathf.CeilToInt(score).ToString());

			// Score Berechung
			if (pObj.CurrentMode == OPlayer.MoveMode.Static)
			{
				// With highScoreStatic 40, oldScore 38 and score 42, the record text shows and
				// BeatHighscore counts once; the next call has oldScore 42 and skips it. A stored
				// value of 0 never triggers, since oldScore starts at 0.
				if (oldScore < highScoreStatic && score >= highScoreStatic)
				{
					scoreUpdate.SetDesc(LocaleModel.i.GetText("Highscore"));
					MissionModel.i.UpdateCurrentMission(OMission.MissionTag.BeatHighscore, 1, pObj.id, pObj.CurrentMode);
				}

				if (oldScore < highScoreDailyStatic && score >= highScoreDailyStatic) {
					scoreUpdate.SetDesc(LocaleModel.i.GetText("Tagesbestleistung"));
					MissionModel.i.UpdateCurrentMission(OMission.MissionTag.BeatDaily, 1, pObj.id, pObj.CurrentMode);
				}

				if (oldScore < highScoreWeeklyStatic && score >= highScoreWeeklyStatic) {
					scoreUpdate.SetDesc(LocaleModel.i.GetText("Wochenbestleistung"));
					MissionModel.i.UpdateCurrentMission(OMission.MissionTag.BeatWeekly, 1, pObj.id, pObj.CurrentMode);
				}

				// When one update crosses several thresholds, each SetDesc overwrites the one
				// before, so the last check in this order sets the shown text.
				if (oldScore < latestScoreStatic && score >= latestScoreStatic)
				{
					scoreUpdate.SetDesc(LocaleModel.i.GetText("LetztePunktzahl"));
					MissionModel.i.UpdateCurrentMission(OMission.MissionTag.BeatLatest, 1, pObj.id, pObj.CurrentMode);
				}
			}
			else if (pObj.CurrentMode == OPlayer.MoveMode.Move)
			{
				if (oldScore < highScoreMove && score >= highScoreMove)
				{
					scoreUpdate.SetDesc(LocaleModel.i.GetText("Highscore"));
					MissionModel.i.UpdateCurrentMission(OMission.MissionTag.BeatHighscore, 1, pObj.id, pObj.CurrentMode);
				}

				if (oldScore < highScoreDailyMove && score >= highScoreDailyMove) {
					scoreUpdate.SetDesc(LocaleModel.i.GetText("Tagesbestleistung"));
					MissionModel.i.UpdateCurrentMission(OMission.MissionTag.BeatDaily, 1, pObj.id, pObj.CurrentMode);
				}

				if (oldScore < highScoreWeeklyMove && score >= highScoreWeeklyMove) {
					scoreUpdate.SetDesc(LocaleModel.i.GetText("Wochenbestleistung"));
					MissionModel.i.UpdateCurrentMission(OMission.MissionTag.BeatWeekly, 1, pObj.id, pObj.CurrentMode);
				}

				if (oldScore < latestScoreMove && score >= latestScoreMove)
				{
					scoreUpdate.SetDesc(LocaleModel.i.GetText("LetztePunktzahl"));
					MissionModel.i.UpdateCurrentMission(OMission.MissionTag.BeatLatest, 1, pObj.id, pObj.CurrentMode);
				}
			}

			// Must come after the checks; set earlier, no crossing would be seen.
			oldScore = Mathf.Ceil(score);

			// Einmalig die Mission "Punkte in Games" prüfen
			if (!CollectPointsInGamesDone && currentMission.mission.Tag == OMission.MissionTag.CollectPointsInGames)
			{
				// Val1 is the point target for this mission; once reached, the update goes out
				// once and the flag blocks repeats.
				if ( oldScore >= currentMission.mission.Val1 ) {
					CollectPointsInGamesDone = true;
					MissionModel.i.UpdateCurrentMission(OMission.MissionTag.CollectPointsInGames, 1, pObj.id, pObj.CurrentMode);
				}
			}
		}
	}

	/// <summary>
	/// Picks the wait before the next spawn: 1.3 s after a hard collectable, 0.7 s after a first
	/// perfect hit, 1.2 s during a longer chain, otherwise none; the hard check comes first.
	/// </summary>
	public void checkSpawnCollectable()
	{
		//  already exist
		if (currentCollectable != null)
			return;

		// Wenn jetzt hard in den Spieltopf kommt wird ne längere Pause vorher gemacht
		if (latestCollectableType == Collectable.CollectableType.hard) {
			// StartCoroutine by name needs the string to match the method; a rename fails only at
			// run time.
			StartCoroutine("SpawnCollectable", 1.3f);
		}
		// 1ster Perfect Hit
		else if (perfectHitCount == 1) {
			StartCoroutine("SpawnCollectable", 0.7f);
		}
		// 2er, 3er, etc.
		else if (perfectHitCount > 1) {
			StartCoroutine("SpawnCollectable", 1.2f);
		}
		// Einfacher Spawn, auch nach Game Over (Restart)
		else {
			StartCoroutine("SpawnCollectable", 0f);
		}
	}

	/// <summary>
	/// WaitForSeconds runs on scaled time, so a pause with timeScale 0 holds the spawn until
	/// unpause.
	/// </summary>
	private IEnumerator SpawnCollectable(float delay)
	{
		isSpawning = true;

		yield return new WaitForSeconds(delay);

		if (ScreenFade)
		{
			// Clears the fade left by the previous collectable before the next one appears.
			ScreenFade.ResetFade();
		}

		// Collectable Scale auslesen
		bool scaleChanged = false;
		// A result of -1 keeps the current scale; scaleChanged selects the scale effect below.
		float newScale = AppControl.i.CalcCollectableScale(countCollectables);

		if (newScale != -1f && newScale != currentCollectableScale)
		{
			currentCollectableScale = newScale;
			scaleChanged = true;
		}

		// Zufälliges Collectable auswählen  und spawnen
		GameObject collectable;
		if (score == 0 && StartCollectable != null)
		{
			// The fixed start collectable is used only while score is still 0.
			collectable = StartCollectable;
		}
		else
		{
			// Wenn noch nicht tag worden ist, einmalig den Splash auslassen
			if (!startSplashDone && collectableScript != null && collectableScript.collectableType == Collectable.CollectableType.geschenk)
			{
				startSplashDone = true;
			}

			if (perfectHitCount > 0) {

				// The first argument tells GetRandomCollectable whether a perfect-hit chain is
				// running.
				collectable = AppControl.i.GetRandomCollectable(true, countCollectables);
			} else {
				collectable = AppControl.i.GetRandomCollectable(false, countCollectables);
			}
		}

		string currentLang = (string) SettingsModel.i.GetField("Language", 1);

		try
		{
			// A null collectable throws at .transform and lands in the catch below, which sends
			// the stack trace through AppControl.
			currentCollectable = Instantiate(collectable.transform, new Vector3(-30, 0, 0), Quaternion.identity);

			currentCollectable.GetChild(0).localScale = new Vector3(currentCollectableScale, currentCollectableScale, 1);

			collectableScript = currentCollectable.GetComponentInChildren<Collectable>();
			// Anzahl und Speed ändern hier, falls zu wide, fällt am ehesten auf
			countCollectables++;
			// The counter is raised before speed and jump power are scaled, so the first spawn
			// passes 1.
			currentCollectable.GetComponentInChildren<CollectableMove2>().RaiseSpeed(countCollectables);
			playerScript.RaiseJumpPower(countCollectables);

			// checkSpawnCollectable picks the next spawn's delay from this.
			latestCollectableType = collectableScript.collectableType;

			// Warten
			float moveDelay = 0.01F;

			// Movement waits for the effect's removeAfterTime; a hard collectable shows its
			// warning even when the scale changed as well, and a failure while loading the effect
			// leaves moveDelay as it was.
			if (collectableScript.collectableType == Collectable.CollectableType.hard)
			{
				try
				{
					GameObject tmpEffect;

					// The effect prefab is chosen by comparing the stored language with the name
					// of SystemLanguage.German.
					if (currentLang == SystemLanguage.German.ToString()) {
						tmpEffect = Resources.Load("Effects/Achtung", typeof(GameObject)) as GameObject;
					} else {
						tmpEffect = Resources.Load("Effects/Attention", typeof(GameObject)) as GameObject;
					}

					RemoveAfterTime removeAfterTime = tmpEffect.GetComponent<RemoveAfterTime>();

					if (removeAfterTime)
					{
						moveDelay = removeAfterTime.removeAfterTime;
					}

					Instantiate(tmpEffect);
				}
				catch (Exception)
				{
				}
			} else if (scaleChanged) {
				try
				{
					GameObject tmpEffect;

					if (currentLang == SystemLanguage.German.ToString())
					{
						tmpEffect = Resources.Load("Effects/AchtungScale", typeof(GameObject)) as GameObject;
					} else {
						tmpEffect = Resources.Load("Effects/ShrinkScale", typeof(GameObject)) as GameObject;
					}

					RemoveAfterTime removeAfterTime = tmpEffect.GetComponent<RemoveAfterTime>();

					if (removeAfterTime)
					{
						moveDelay = removeAfterTime.removeAfterTime;
					}

					Instantiate(tmpEffect);
				}
				catch (Exception)
				{
				}
			}

			// A second coroutine starts the movement and clears isSpawning.
			StartCoroutine("StartCollectableMovement", moveDelay);
		}
		catch (NullReferenceException e)
		{
			AppControl.i.SendError("SpawnCollectable() " + e.StackTrace.ToString());
		}
	}

	/// <summary>
	/// After the delay, clears isSpawning and starts the collectable moving; until then Update
	/// requests no other spawn.
	/// </summary>
	private IEnumerator StartCollectableMovement(float delay)
	{
		yield return new WaitForSeconds(delay);

		isSpawning = false;
		currentCollectable.GetComponentInChildren<CollectableMove2>().InitMovement();
	}

	/// <summary>
	/// A timeScale of 0 freezes physics and scaled timers; with showMenu false the game pauses
	/// without swapping canvases.
	/// </summary>
	public void Pause(bool showMenu) {
		isPaused = true;

		Time.timeScale = 0;

		if (showMenu) {
			if (pauseCanvas) {
				pauseCanvas.gameObject.SetActive(true);
			}

			if (gameCanvas) {
				gameCanvas.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Restores gameSpeed at once instead of waiting for Update.
	/// </summary>
	public void Unpause() {
		isPaused = false;

		Time.timeScale = gameSpeed;

		if (pauseCanvas) {
			pauseCanvas.gameObject.SetActive(false);
		}

		if (gameCanvas) {
			gameCanvas.gameObject.SetActive(true);
		}
	}

	private void Restart()
	{
		// ... reload the current scene.
		SceneManager.LoadScene(SceneManager.GetActiveScene().name);
	}

	private void MainMenu() {
		AppControl.i.GotoMainMenu();
	}


	/// <summary>
	/// Shows a fixed pair of localized texts through the perfect-hit display.
	/// </summary>
	public void ShowStreifschuss()
	{
		if (PerfectHitText)
		{
			PerfectHitText.ShowText(LocaleModel.i.GetText("Glueck gehabt"), LocaleModel.i.GetText("Streifschuss"), -1, -1);
		}
	}

	/// <summary>
	/// If the mission goal is met and a MissionFinish view exists, the game-over sequence waits
	/// until that view calls StartGameOver; otherwise it starts right away.
	/// </summary>
	public void GameOver()
	{
		currentMission = MissionModel.i.GetMissionInfo();

		if (MissionFinish && currentMission.progress >= currentMission.goal) {
			MissionFinish.Show(StartGameOver);
		} else {
			StartCoroutine("ShowGameOver", 0.01f);
		}
	}

	public void StartGameOver()
	{
		StartCoroutine("ShowGameOver", 0.01f);
	}

	/// <summary>
	/// isGameOver is set before the wait, so Update switches to restart and menu input at once.
	/// </summary>
	private IEnumerator ShowGameOver(float delay)
	{
		isGameOver = true;

		yield return new WaitForSeconds(delay);

		if (ScreenFade)
		{
			ScreenFade.ResetFade();
		}

		// Abgelaufene Mission zurücksetzen
		currentMission = MissionModel.i.GetMissionInfo();

		// Only an unfinished mission of type Game is reset here; other types are not touched.
		if (currentMission != null && currentMission.mission.missionType == OMission.MissionType.Game && currentMission.progress < currentMission.goal)
		{
			MissionModel.i.ResetCurrentMission();
		}

		if (pauseCanvas)
		{
			// Destroyed canvases test false afterwards, so later Pause or Unpause calls skip them.
			Destroy(pauseCanvas.gameObject);
		}

		if (gameCanvas)
		{
			Destroy(gameCanvas.gameObject);
		}

		if (gameOverCanvas)
		{
			// Stats speichern
			latestScore = score;

			// All saving below runs only if gameOverCanvas is assigned; without it, only the chain
			// record and achievements follow.
			StatsModel.i.SetField("LatestScore", Mathf.Ceil(latestScore), 1);

			// Rounds and score sums are kept overall, daily, weekly and per player id.
			float gamesPlayed = (float) StatsModel.i.GetField("GamesPlayed", 1);
			float gamesPlayedDaily = (float) StatsModel.i.GetField("GamesPlayedDaily", 1);
			float gamesPlayedWeekly = (float) StatsModel.i.GetField("GamesPlayedWeekly", 1);
			float gamesPlayedLevel = (float) LevelStatsModel.i.GetField("GamesPlayed", pObj.id);

			StatsModel.i.SetField("GamesPlayed", gamesPlayed + 1, 1);
			StatsModel.i.SetField("GamesPlayedDaily", gamesPlayedDaily + 1, 1);
			StatsModel.i.SetField("GamesPlayedWeekly", gamesPlayedWeekly + 1, 1);
			LevelStatsModel.i.SetField("GamesPlayed", gamesPlayedLevel + 1, pObj.id);

			float scoreSum = (float) StatsModel.i.GetField("ScoreSum", 1);
			float scoreSumDaily = (float) StatsModel.i.GetField("ScoreSumDaily", 1);
			float scoreSumWeekly = (float) StatsModel.i.GetField("ScoreSumWeekly", 1);
			float scoreSumLevel = (float) LevelStatsModel.i.GetField("ScoreSum", pObj.id);

			StatsModel.i.SetField("ScoreSum", Mathf.Ceil(scoreSum + score), 1);
			StatsModel.i.SetField("ScoreSumDaily", Mathf.Ceil(scoreSumDaily + score), 1);
			StatsModel.i.SetField("ScoreSumWeekly", Mathf.Ceil(scoreSumWeekly + score), 1);
			LevelStatsModel.i.SetField("ScoreSum", Mathf.Ceil(scoreSumLevel + score), pObj.id);

			// Highscore überprüfen
			if (score > highScoreDaily) {
				highScoreDaily = score;
				StatsModel.i.SetField("HighscoreDaily", Mathf.Ceil(score), 1);
			}
			if (score > highScoreWeekly) {
				highScoreWeekly = score;
				StatsModel.i.SetField("HighscoreWeekly", Mathf.Ceil(score), 1);
			}

			// Reporting
			if (score > highScore)
			{
				highScore = score;
				StatsModel.i.SetField("Highscore", Mathf.Ceil(score), 1);
				// Leaderboards get the whole-number value of the new record.
				SocialApi.i.ReportScore(Convert.ToInt64(highScore), SocialApi.LEADERBOARD_ID);
			}
			if (score > highScoreLevel)
			{
				highScoreLevel = score;
				LevelStatsModel.i.SetField("Highscore", Mathf.Ceil(score), pObj.id);
			}

			// Score Berechung
			if (pObj.CurrentMode == OPlayer.MoveMode.Static)
			{
				// Static mode counts toward the freeze counters, Move mode toward the roll
				// counters; each mode keeps its own latest score and records.
				freezePlayed++;
				freezePlayedLevel++;

				latestScoreStatic = score;
				StatsModel.i.SetField("LatestScoreStatic", Mathf.Ceil(latestScoreStatic), 1);

				if (score > highScoreDailyStatic) {
					highScoreDailyStatic = score;
					StatsModel.i.SetField("HighscoreDailyStatic", Mathf.Ceil(score), 1);
				}
				if (score > highScoreWeeklyStatic) {
					highScoreWeeklyStatic = score;
					StatsModel.i.SetField("HighscoreWeeklyStatic", Mathf.Ceil(score), 1);
				}

				if (score > highScoreStatic)
				{
					highScoreStatic = score;
					StatsModel.i.SetField("HighscoreStatic", Mathf.Ceil(score), 1);
					// A new mode record is also written into the per-player stats, besides the
					// per-player check below.
					LevelStatsModel.i.SetField("HighscoreStatic", Mathf.Ceil(score), pObj.id);
					SocialApi.i.ReportScore(Convert.ToInt64(highScoreStatic), SocialApi.LEADERBOARD_FREEZE_ID);
				}
				if (score > highScoreStaticLevel)
				{
					highScoreStaticLevel = score;
					LevelStatsModel.i.SetField("HighscoreStatic", Mathf.Ceil(score), pObj.id);
				}
				if (perfectHits > highScoreStaticSmash)
				{
					highScoreStaticSmash = perfectHits;
					StatsModel.i.SetField("HighscoreStaticSmash", Mathf.Ceil(highScoreStaticSmash), 1);
					SocialApi.i.ReportScore(Convert.ToInt64(highScoreStaticSmash), SocialApi.LEADERBOARD_FREEZESMASH_ID);
				}
			}
			else if (pObj.CurrentMode == OPlayer.MoveMode.Move)
			{
				rollPlayed++;
				rollPlayedLevel++;

				latestScoreMove = score;
				StatsModel.i.SetField("LatestScoreMove", Mathf.Ceil(latestScoreMove), 1);

				if (score > highScoreDailyMove) {
					highScoreDailyMove = score;
					StatsModel.i.SetField("HighscoreDailyMove", Mathf.Ceil(score), 1);
				}
				if (score > highScoreWeeklyMove) {
					highScoreWeeklyMove = score;
					StatsModel.i.SetField("HighscoreWeeklyMove", Mathf.Ceil(score), 1);
				}


				if (score > highScoreMove)
				{
					highScoreMove = score;
					StatsModel.i.SetField("HighscoreMove", Mathf.Ceil(score), 1);
					LevelStatsModel.i.SetField("HighscoreMove", Mathf.Ceil(score), pObj.id);
					SocialApi.i.ReportScore(Convert.ToInt64(highScoreMove), SocialApi.LEADERBOARD_MOVE_ID);
				}
				if (score > highScoreMoveLevel)
				{
					highScoreMoveLevel = score;
					LevelStatsModel.i.SetField("HighscoreMove", Mathf.Ceil(score), pObj.id);
				}
				if (perfectHits > highScoreMoveSmash)
				{
					highScoreMoveSmash = perfectHits;
					StatsModel.i.SetField("HighscoreMoveSmash", Mathf.Ceil(highScoreMoveSmash), 1);
					SocialApi.i.ReportScore(Convert.ToInt64(highScoreMoveSmash), SocialApi.LEADERBOARD_MOVESMASH_ID);
				}
			}

			// Und ganz unten noch alles speichern
			StatsModel.i.SetField("PerfectHits", Mathf.Ceil(perfectHits), 1);
			// Lifetime totals are written last, after the mode branch has raised the freeze or
			// roll counts.
			StatsModel.i.SetField("SweetsHits", Mathf.Ceil(sweetsHit), 1);
			StatsModel.i.SetField("HardsHits", Mathf.Ceil(hardsHit), 1);
			StatsModel.i.SetField("BandeHits", Mathf.Ceil(bandeHit), 1);
			StatsModel.i.SetField("RollPlayed", Mathf.Ceil(rollPlayed), 1);
			StatsModel.i.SetField("FreezePlayed", Mathf.Ceil(freezePlayed), 1);

			LevelStatsModel.i.SetField("RollPlayed", Mathf.Ceil(rollPlayedLevel), pObj.id);
			LevelStatsModel.i.SetField("FreezePlayed", Mathf.Ceil(freezePlayedLevel), pObj.id);

			if (soundGameOver)
			{
				SoundControl.i.SoundObject.pitch = 1;
				SoundControl.i.SoundObject.PlayOneShot(soundGameOver);
			}

			// Refreshes the mission before switching to the main menu.
			currentMission = MissionModel.i.CheckMissionStatus(true);
			MainMenu();
		}

		// Runs whether or not gameOverCanvas is set, so ReportAchievements sees a chain still
		// running at the end.
		if (perfectHitCount > perfectHitCountHighest) {
			perfectHitCountHighest = perfectHitCount;
		}

		ReportAchievements();
	}

	/// <summary>
	/// For each achievement, perc is value / threshold * 100, capped at 100, and is reported only
	/// at 100, so never partial progress. The values are float, so no integer division. Example: a
	/// longest chain of 3 gives 150 capped to 100 for chain 2, 100 for chain 3 and 75 for chain 4,
	/// which is not sent.
	/// </summary>
	private void ReportAchievements()
	{
		// Read fresh, so it includes this round when ShowGameOver saved the stats first.
		float gamesPlayed = (float) StatsModel.i.GetField("GamesPlayed", 1);
		double perc = 0;

		// Smash Hits
		perc = Mathf.Min(100f, (perfectHitCountHighest / 2) * 100f);
		// Chain achievements use this round's longest chain; every other group uses lifetime
		// totals.
		if (perc >= 100) {
			SocialApi.i.ReportAchievementProgress(SocialApi.ACHIEVEMENT_CHAIN2, perc);
		}

		perc = Mathf.Min(100f, (perfectHitCountHighest / 3) * 100f);
		if (perc >= 100) {
			SocialApi.i.ReportAchievementProgress(SocialApi.ACHIEVEMENT_CHAIN3, perc);
		}

		perc = Mathf.Min(100f, (perfectHitCountHighest / 4) * 100f);
		if (perc >= 100) {
			SocialApi.i.ReportAchievementProgress(SocialApi.ACHIEVEMENT_CHAIN4, perc);
		}

		perc = Mathf.Min(100f, (perfectHitCountHighest / 5) * 100f);
		if (perc >= 100) {
			SocialApi.i.ReportAchievementProgress(SocialApi.ACHIEVEMENT_CHAIN5, perc);
		}

		// Pot Stops
		perc = Mathf.Min(100f, (perfectHits / 10) * 100f);
		// perfectHits is the lifetime total, this round included.
		if (perc >= 100) {
			SocialApi.i.ReportAchievementProgress(SocialApi.ACHIEVEMENT_PERFECT10, perc);
		}

		perc = Mathf.Min(100f, (perfectHits / 20) * 100f);
		if (perc >= 100) {
			SocialApi.i.ReportAchievementProgress(SocialApi.ACHIEVEMENT_PERFECT25, perc);
		}

		perc = Mathf.Min(100f, (perfectHits / 50) * 100f);
		if (perc >= 100) {
			SocialApi.i.ReportAchievementProgress(SocialApi.ACHIEVEMENT_PERFECT50, perc);
		}

		perc = Mathf.Min(100f, (perfectHits / 100) * 100f);
		if (perc >= 100) {
			SocialApi.i.ReportAchievementProgress(SocialApi.ACHIEVEMENT_PERFECT100, perc);
		}

		// Juicies
		perc = Mathf.Min(100f, (sweetsHit / 10) * 100f);
		if (perc >= 100) {
			SocialApi.i.ReportAchievementProgress(SocialApi.ACHIEVEMENT_SWEET10, perc);
		}

		perc = Mathf.Min(100f, (sweetsHit / 50) * 100f);
		if (perc >= 100) {
			SocialApi.i.ReportAchievementProgress(SocialApi.ACHIEVEMENT_SWEET50, perc);
		}

		perc = Mathf.Min(100f, (sweetsHit / 100) * 100f);
		if (perc >= 100) {
			SocialApi.i.ReportAchievementProgress(SocialApi.ACHIEVEMENT_SWEET100, perc);
		}

		perc = Mathf.Min(100f, (sweetsHit / 250) * 100f);
		if (perc >= 100) {
			SocialApi.i.ReportAchievementProgress(SocialApi.ACHIEVEMENT_SWEET250, perc);
		}

		// Super-Juicy
		perc = Mathf.Min(100f, (hardsHit / 25) * 100f);
		if (perc >= 100) {
			SocialApi.i.ReportAchievementProgress(SocialApi.ACHIEVEMENT_HARD25, perc);
		}

		perc = Mathf.Min(100f, (hardsHit / 50) * 100f);
		if (perc >= 100) {
			SocialApi.i.ReportAchievementProgress(SocialApi.ACHIEVEMENT_HARD50, perc);
		}

		perc = Mathf.Min(100f, (hardsHit / 100) * 100f);
		if (perc >= 100) {
			SocialApi.i.ReportAchievementProgress(SocialApi.ACHIEVEMENT_HARD100, perc);
		}

		// Wall-Jumper
		perc = Mathf.Min(100f, (bandeHit / 5) * 100f);
		if (perc >= 100) {
			SocialApi.i.ReportAchievementProgress(SocialApi.ACHIEVEMENT_BANDE5, perc);
		}

		perc = Mathf.Min(100f, (bandeHit / 10) * 100f);
		if (perc >= 100) {
			SocialApi.i.ReportAchievementProgress(SocialApi.ACHIEVEMENT_BANDE10, perc);
		}

		perc = Mathf.Min(100f, (bandeHit / 25) * 100f);
		if (perc >= 100) {
			SocialApi.i.ReportAchievementProgress(SocialApi.ACHIEVEMENT_BANDE25, perc);
		}

		perc = Mathf.Min(100f, (bandeHit / 50) * 100f);
		if (perc >= 100) {
			SocialApi.i.ReportAchievementProgress(SocialApi.ACHIEVEMENT_BANDE50, perc);
		}

		// Winter Rides
		perc = Mathf.Min(100f, (freezePlayed / 5) * 100f);
		// freezePlayed and rollPlayed count rounds per mode, so these unlock by number of rounds,
		// not by score.
		if (perc >= 100) {
			SocialApi.i.ReportAchievementProgress(SocialApi.ACHIEVEMENT_FREEZE5, perc);
		}

		perc = Mathf.Min(100f, (freezePlayed / 25) * 100f);
		if (perc >= 100) {
			SocialApi.i.ReportAchievementProgress(SocialApi.ACHIEVEMENT_FREEZE25, perc);
		}

		perc = Mathf.Min(100f, (freezePlayed / 100) * 100f);
		if (perc >= 100) {
			SocialApi.i.ReportAchievementProgress(SocialApi.ACHIEVEMENT_FREEZE100, perc);
		}

		perc = Mathf.Min(100f, (freezePlayed / 500) * 100f);
		if (perc >= 100) {
			SocialApi.i.ReportAchievementProgress(SocialApi.ACHIEVEMENT_FREEZE500, perc);
		}

		// Summer Rides
		perc = Mathf.Min(100f, (rollPlayed / 10) * 100f);
		if (perc >= 100) {
			SocialApi.i.ReportAchievementProgress(SocialApi.ACHIEVEMENT_ROLL10, perc);
		}

		perc = Mathf.Min(100f, (rollPlayed / 100) * 100f);
		if (perc >= 100) {
			SocialApi.i.ReportAchievementProgress(SocialApi.ACHIEVEMENT_ROLL100, perc);
		}

		perc = Mathf.Min(100f, (rollPlayed / 500) * 100f);
		if (perc >= 100) {
			SocialApi.i.ReportAchievementProgress(SocialApi.ACHIEVEMENT_ROLL500, perc);
		}

		// Durchläufe
		perc = Mathf.Min(100f, (gamesPlayed / 10) * 100f);
		if (perc >= 100) {
			SocialApi.i.ReportAchievementProgress(SocialApi.ACHIEVEMENT_TOT10, perc);
		}

		perc = Mathf.Min(100f, (gamesPlayed / 50) * 100f);
		if (perc >= 100) {
			SocialApi.i.ReportAchievementProgress(SocialApi.ACHIEVEMENT_TOT50, perc);
		}

		perc = Mathf.Min(100f, (gamesPlayed / 100) * 100f);
		if (perc >= 100) {
			SocialApi.i.ReportAchievementProgress(SocialApi.ACHIEVEMENT_TOT100, perc);
		}

		perc = Mathf.Min(100f, (gamesPlayed / 1000) * 100f);
		if (perc >= 100) {
			SocialApi.i.ReportAchievementProgress(SocialApi.ACHIEVEMENT_TOT1000, perc);
		}
	}
}
