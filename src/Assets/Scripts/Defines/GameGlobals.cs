/*
 * Holds game-wide static state and runs the level lifecycle. Setup seeds persistent player data
 * once per session and then hands off to LevelLoaded, which resets per-level state on every scene
 * load. LevelCompleted and LevelFailed set gameState, write progress to PlayerPrefs under keys
 * built from level names, trigger ads and report to Google Play Games. CalculateScore and
 * ReportProgressToGoogle read those same per-level keys back across Levels.levelNames, so the
 * writes have to come first. The many public flags are plain shared fields with no access logic.
 */
using UnityEngine;
using System;
using UnityEngine.Analytics;
using GooglePlayGames;
using UnityEngine.SocialPlatforms;
using System.Collections.Generic;

public static class GameGlobals
{
	public static bool isDebugEnabled = false;
	public enum GameModes {normal, endless, survivor};

	// Values of gameState: 1 while playing, 2 when a level is completed, 3 when a run ends or a level is failed
	public static class GameState
	{
		public const int initialize = 1;
		public const int Playing = 1;
		public const int LevelCompleted = 2;
		public const int gameOver = 3;
	}

	/// <summary>
	/// Holds one of the GameState constants: LevelLoaded sets Playing, LevelCompleted sets
	/// LevelCompleted and LevelFailed sets gameOver.
	/// </summary>
	public static int gameState;
	public static bool isOneTimeSetupCompleted = false;
	/// <summary>
	/// Name of the scene seen by the previous LevelLoaded call, used to tell a retry of the same
	/// level from a move to a new one.
	/// </summary>
	static string lastLoadedLevel = string.Empty;
	public static int failedLevelCounter = 0;

	public static string gameName = "SuperBounceBallMaze";
	public static string gameVersion = "1.4.7";

	public static bool isTouchUsed = false;

	public static GameModes gameMode = GameModes.normal;

	public static bool isFullScreenAdAvailable;
	public static bool isFullScreenViewed;

	public static bool isLowFillRateAlreadyReported;
	
	public static bool isMoPubFullScreenInterstitialAvailable;

	public static bool showAds = true;

	public static bool isPremiumVersion = false;
	public static bool isAdmobRewardAdShownOnceBug;

	public static bool isTapDaqInterstitialAvailable;
	public static bool isTapDaqVideoAvailable;
	public static bool isTapDaqBannerAvailable;

	public static bool isVungleAdPlaying;

	public static bool isStarCollectedOnLevel;
	public static float lastTimeLoadNextLevelActivated;

	public static bool isIAPsAvailable;
	public static bool isNoAdsIAPowned;
	public static bool isIAPFailureAlreadyReported;

	public static bool isBackFromPlaying;

	/// <summary>
	/// Starting time limit in seconds, raised by TimeExtended each time a flag is collected.
	/// </summary>
	public static float endTime = 30f;

	public static bool disableAudio;

	public static bool checkedForUpdate;

	public static bool isXbox = false;
	public static bool isJoystickConnected;

	public static float startingTime;
	public static float totalTime;
	public static int numberOfCollectedFlagsEndless = 0;
	public static float distanceTravelled = 0;
	public static bool isTimeAttackRecord;

	public static int numberOfFullscreenAdsShown;
	public static float timeLastFullScreenAdWasShown;

	public static bool ignoreXboxLiveSignin = true;

/// <summary>
/// Runs its one-time work only on the first call per session; later calls go straight to
/// LevelLoaded, so it is safe to call at every scene start.
/// </summary>
public static void Setup()
{
	if (isOneTimeSetupCompleted)
	{
		LevelLoaded();
		return;
	}

	Application.targetFrameRate = 60;

	GameGlobals.gameState = GameState.Playing;

	// Setup one time unique id
	if (PlayerPrefs.GetString("playerUniqueID").Length < 2)
	{
		// A stored ID shorter than two characters is replaced by a new GUID, and a missing key
		// reads as empty. The ID is later sent with survey answers and matched against leaderboard
		// rows.
		PlayerPrefs.SetString("playerUniqueID", Guid.NewGuid().ToString());
	}
	
	
	// Keep track on the number of times a user has played the game.
	if (!PlayerPrefs.HasKey("numberOfTimesPlayed"))
	{
		PlayerPrefs.SetInt("numberOfTimesPlayed", 1);
	}
	else
	{
		// Counts sessions rather than scene loads, because this code only runs once before
		// isOneTimeSetupCompleted is set.
		PlayerPrefs.SetInt("numberOfTimesPlayed", PlayerPrefs.GetInt("numberOfTimesPlayed") + 1);
	}

	// Setup random name for the local user
	if (PlayerPrefs.GetString("PlayerName").Length == 0)
	{
		string playerName = CGUtils.CreateRandomName();
		PlayerPrefs.SetString("PlayerName", playerName);
	}

	if (!PlayerPrefs.HasKey("ABTestGroup"))
	{
		// The group is drawn once and then kept: a roll above 0.5 gives "A", and 0.5 or below
		// gives "B".
		float result = UnityEngine.Random.Range(0.0f, 1.0f);
		if (result > 0.5f)
		{
			PlayerPrefs.SetString("ABTestGroup", "A");
		}
		else
		{
			PlayerPrefs.SetString("ABTestGroup", "B");
		}
	}

	// Analytics events are skipped when running in the Windows editor.
	if (Application.platform != RuntimePlatform.WindowsEditor)
	{
		Analytics.CustomEvent("DeviceType", new Dictionary<string, object>{{"type", SystemInfo.deviceType}});

		Analytics.CustomEvent("GameVersion", new Dictionary<string, object>{{"version", gameVersion}});

		Analytics.CustomEvent("ABTestGroup", new Dictionary<string, object>{{"group", PlayerPrefs.GetString("ABTestGroup")}});
	}



	// Saves before the flag is set, so the new ID, name and group are on disk before any level
	// logic runs.
	PlayerPrefs.Save();
	isOneTimeSetupCompleted = true;

	LevelLoaded();
}

/// <summary>
/// Resets per-level values on every load, including gravity (0, -4) and the endless flag and
/// distance counters.
/// </summary>
public static void LevelLoaded()
{
	gameState = GameState.Playing;
	isStarCollectedOnLevel = false;
	Physics2D.gravity = new Vector2(0, -4);

	numberOfCollectedFlagsEndless = 0;
	distanceTravelled = 0;

	isTimeAttackRecord = false;

	// Loading the same scene again counts as a retry in normal mode. For example, loading "A",
	// "A", "A" leaves the counter at 2, and switching to a new scene resets it to 0.
	if (lastLoadedLevel != UnityEngine.SceneManagement.SceneManager.GetActiveScene().name)
	{
		lastLoadedLevel = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
		failedLevelCounter = 0;
	}
	else
	{
		if (gameMode == GameModes.normal)
		{
			failedLevelCounter = failedLevelCounter + 1;
		}
	}

	// The mode comes only from the scene name: two fixed scene names select endless or survivor,
	// and every other scene is normal and also sends a LevelLoaded event.
	if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Endless_RollRight")
	{
		gameMode = GameModes.endless;
	}
	else if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Survivor_Spikes")
	{
		gameMode = GameModes.survivor;
	}
	else
	{
		gameMode = GameModes.normal;

		Analytics.CustomEvent("LevelLoaded", new Dictionary<string, object>{{"name", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name}});
	}


	Analytics.CustomEvent("GameMode", new Dictionary<string, object>{{"name", gameMode.ToString()}});

	CGUtils.DebugLog("LevelLoaded(), fail counter=" + failedLevelCounter);
}

public static void LevelCompleted()
{
	CGUtils.DebugLog("LevelCompleted start!");

	gameState = GameState.LevelCompleted;


	// Per-level keys use the loaded level name as a prefix, and CalculateScore and
	// ReportProgressToGoogle read these keys back later.
	PlayerPrefs.SetInt(Levels.GetLoadedLevelName() + "_unlocked", 1);
	if (isStarCollectedOnLevel)
	{
		PlayerPrefs.SetInt(Levels.GetLoadedLevelName() + "_star", 1);
	}

	// Each second of play costs 10 points from 1200. For example, 45.3 s gives 747, and 130 s
	// gives -100, which is clamped to 0.
	int newBestScore = Mathf.RoundToInt(1200f - GameGlobals.totalTime * 10f);
	newBestScore = Mathf.Clamp(newBestScore, 0, 1200);

	// A missing key reads as 0, so the first completion with any positive score is saved as a
	// record.
	int bestScore = PlayerPrefs.GetInt(Levels.GetLoadedLevelName() + "_timeAttackBestScore");
	if (newBestScore > bestScore)
	{
		PlayerPrefs.SetInt(Levels.GetLoadedLevelName() + "_timeAttackBestScore", newBestScore);
		PlayerPrefs.SetFloat(Levels.GetLoadedLevelName() + "_timeAttackBestTime", GameGlobals.totalTime);
		isTimeAttackRecord = true;
	}


	// Must run after the keys above are written and before ReportProgressToGoogle, which reads the
	// playerScore and timeAttackTotalScore it stores.
	CalculateScore();

	// Completions beyond the first level add to the counter of levels played without an ad.
	if (Levels.levelIndex > 1)
	{
		PlayerPrefs.SetInt("levelsWithoutShowingAdsCounter", PlayerPrefs.GetInt("levelsWithoutShowingAdsCounter") + 1);
		PlayerPrefs.Save();
	}

	PlayerPrefs.Save();
	CGUtils.DebugLog("LevelCompleted Saved: " + Levels.GetLoadedLevelName() + "_unlocked");

	OSCommunication.FireShowAds();


	GoogleAdsHandler.ShowAds();

	if (Application.platform == RuntimePlatform.Android)
	{
		ReportProgressToGoogle();
	}
	if (Application.platform == RuntimePlatform.IPhonePlayer)
	{
		ReportProgressToGameCenter();
	}

	CGUtils.DebugLog("Level " + Levels.GetLoadedLevelName() + " completed - Game Globals");
}

public static void TimeExtended()
{
	// The bonus shrinks by one second per flag already collected, with a floor of 12. For example,
	// the first flag adds 20 s, the sixth adds 15 s, and from the ninth on it adds 12 s.
	int timeExtended = 20 - numberOfCollectedFlagsEndless;
	timeExtended = Mathf.Clamp(timeExtended, 12, 30);
	endTime = endTime + timeExtended;
	numberOfCollectedFlagsEndless++;
}

public static void LevelFailed()
{
	gameState = GameState.gameOver;

	OSCommunication.FireShowAds();

	GoogleAdsHandler.ShowAds();

	// Only endless and survivor failures add to the ad counter; failing a normal level does not.
	if (gameMode == GameModes.endless)
	{
		PlayerPrefs.SetInt("levelsWithoutShowingAdsCounter", PlayerPrefs.GetInt("levelsWithoutShowingAdsCounter") + 1);
		PlayerPrefs.Save();
	}

	if (gameMode == GameModes.survivor)
	{
		PlayerPrefs.SetInt("levelsWithoutShowingAdsCounter", PlayerPrefs.GetInt("levelsWithoutShowingAdsCounter") + 1);
		PlayerPrefs.Save();
	}

	if (Application.platform == RuntimePlatform.Android)
	{
		ReportProgressToGoogle();
	}
	if (Application.platform == RuntimePlatform.IPhonePlayer)
	{
		ReportProgressToGameCenter();
	}

	CGUtils.DebugLog("Level failed - Game Globals");
}

public static void LoadNextLevel()
{
	CGUtils.DebugLog("GameGlobals.LoadNextLevel");
	Levels.LoadNextLevel();
}

public static void LoadSameLevel()
{
	OSCommunication.FireShowAds();

	GoogleAdsHandler.ShowAds();

	CGUtils.DebugLog("Level failed");
	Levels.ReloadLevel();
}


/// <summary>
/// Each level adds one point for its star and one for completion. For example, 10 levels with 6
/// completed and 4 stars give 10.
/// </summary>
public static void CalculateScore()
{
	int playerScore = 0;
	int totalGameTime = 0;
	for (int i=0;i<Levels.levelNames.Length;i++)
	{
		if (PlayerPrefs.GetInt(Levels.levelNames[i] + "_star") == 1)
		{
			playerScore++;
		}

		if (PlayerPrefs.GetInt(Levels.levelNames[i] + "_unlocked") == 1)
		{
			playerScore++;
		}

		// Adds up the stored best time-attack scores, not times, so the total is a score.
		totalGameTime = totalGameTime + PlayerPrefs.GetInt(Levels.levelNames[i] + "_timeAttackBestScore");
	}
	
	PlayerPrefs.SetInt("playerScore", playerScore);
	PlayerPrefs.SetInt("timeAttackTotalScore", totalGameTime);

	CGUtils.DebugLog("Player score=" + playerScore);
}

public static void DisableAudio()
{
	// Only sets the flag and leaves AudioListener.volume unchanged.
	disableAudio = true;
}

public static void EnableAudio()
{
	// A stored AudioOff of 1 keeps the current volume, and the disableAudio flag is left as it is.
	if (PlayerPrefs.GetInt("AudioOff") == 1)
		return;

	AudioListener.volume = 1;
}


/// <summary>
/// Leaderboard and achievement reports are sent through Social and are not waited for; results are
/// only logged.
/// </summary>
public static void ReportProgressToGoogle()
{
	if (gameMode == GameModes.endless)
	{
		Social.ReportScore( (int)GameGlobals.distanceTravelled, GPGSIds.leaderboard_endless_mode, (bool success) => {
		    CGUtils.DebugLog(success ? "Reported score to leaderboard successfully" : "Failed to report score");
		});
	}

	if (gameMode == GameModes.survivor)
	{
		// The survivor time is sent in hundredths of a second, so 12.34 s becomes 1234.
		Social.ReportScore( Mathf.RoundToInt(GameGlobals.totalTime*100), GPGSIds.leaderboard_survivor_mode, (bool success) => {
			CGUtils.DebugLog(success ? "Reported score to leaderboard successfully" : "Failed to report score");
		});
	}

	if (PlayerPrefs.GetInt("playerScore") > 0)
	{
		Social.ReportScore(PlayerPrefs.GetInt("playerScore"), GPGSIds.leaderboard_score, (bool success) => {
			CGUtils.DebugLog(success ? "Reported score to leaderboard successfully" : "Failed to report score");
		});
	}

	if (PlayerPrefs.GetInt("timeAttackTotalScore") > 0)
	{
		Social.ReportScore((PlayerPrefs.GetInt("timeAttackTotalScore")), GPGSIds.leaderboard_time_attack_score, (bool success) => {
			CGUtils.DebugLog(success ? "Reported score to leaderboard successfully" : "Failed to report score");
		});
	}

	if (PlayerPrefs.GetInt("Tutorial_RollLeft_unlocked") == 1)
	{
		Social.ReportProgress(GPGSIds.achievement_basic_tutorial_complete, 100.0f, success => {

		});
	}

	if (PlayerPrefs.GetInt("EvilBallFirstEncounter_unlocked") == 1)
	{
		Social.ReportProgress(GPGSIds.achievement_find_friendly_ball, 100.0f, success => {
			
		});
	}

	if (PlayerPrefs.GetInt("playerDeathCounter") >= 20)
	{
		Social.ReportProgress(GPGSIds.achievement_died_20_times, 100.0f, success => {
			CGUtils.DebugLog(success ? "Reported player death counter" : "Failed to report player death counter");
		});
	}

	// These two checks only test that a key exists, unlike the counter below, which requires the
	// value 1.
	bool isReportCompletedAllLevels = true;
	bool isReportCollectedAllStars = true;
		for (int i=0;i<Levels.levelNames.Length;i++)
		{
			if (!PlayerPrefs.HasKey(Levels.levelNames[i] + "_star"))
			{
				isReportCollectedAllStars = false;
			}
			if (!PlayerPrefs.HasKey(Levels.levelNames[i] + "_unlocked"))
			{
				isReportCompletedAllLevels = false;
			}
	}

	int completedLevelCounter = 0;
	for (int i=0;i<Levels.levelNames.Length;i++)
	{
		if (PlayerPrefs.GetInt(Levels.levelNames[i] + "_unlocked") == 1)
		{
			completedLevelCounter += 1;
		}
	}

	// More than half of all levels are needed. With 9 levels, 5 completions count (5 > 4.5) and 4
	// do not.
	if (completedLevelCounter > (Levels.levelNames.Length/2f))
	{
		Social.ReportProgress(GPGSIds.achievement_half_way_there, 100.0f, success => {
			
		});
	}

	if (isReportCompletedAllLevels)
	{
		Social.ReportProgress(GPGSIds.achievement_level_all_complete, 100.0f, success => {
			
		});
	}

	if (isReportCollectedAllStars)
	{
		Social.ReportProgress(GPGSIds.achievement_stars, 100.0f, success => {
			
		});


	}


	// The percentage of completed levels is used as a step count. With 10 levels and 3 completed,
	// progress is 30; if the achievement already has 20 steps, the increment is 10.
	float levelCompletedProgress = (completedLevelCounter/((Levels.levelNames.Length) * 1f)) * 100f;
	GooglePlayGames.BasicApi.Achievement achievementHero = PlayGamesPlatform.Instance.GetAchievement(GPGSIds.achievement_hero);
	// If the achievement data is not loaded, the incremental report is skipped.
	if (achievementHero == null)
		return;

	float diff = levelCompletedProgress - achievementHero.CurrentSteps;

	CGUtils.DebugLog("Diff on progress reporting: " + diff);

	// Only a positive rounded difference is sent, so progress never goes backwards.
	if (Mathf.RoundToInt(diff) > 0)
	{
			PlayGamesPlatform.Instance.IncrementAchievement(GPGSIds.achievement_hero, Mathf.RoundToInt(diff), success => {
				if (success)
				{
					CGUtils.DebugLog("Progress reported, completed number of steps: " + levelCompletedProgress);
				}
			});
	}
}
public static void ReportProgressToGameCenter()
{
}
	
}
