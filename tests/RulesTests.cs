/*
 * Calls the game's static rules directly instead of playing: LevelCompleted scoring and records,
 * the failure counter and mode set on each load, and the endless time bonus. It also checks the
 * timing guards on next-level, reload, restart and main-menu requests.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The rules that playing the levels rests on.
public class RulesTests : GameTest
{
	[Fact]
	public void LevelCompletedKeepsTheBestTimeAttackScoreAndTheTotals()
	{
		Run("load Tutorial_RollRight");
		GameGlobals.totalTime = 30f;
		GameGlobals.isStarCollectedOnLevel = true;
		GameGlobals.LevelCompleted();
		Assert.Equal(GameGlobals.GameState.LevelCompleted, GameGlobals.gameState);
		// The time-attack score is 1200 minus ten points per second: 30 s gives 1200 − 300 = 900.
		Assert.Equal(900, PlayerPrefs.GetInt("Tutorial_RollRight_timeAttackBestScore"));
		Assert.Equal(30f, PlayerPrefs.GetFloat("Tutorial_RollRight_timeAttackBestTime"));
		Assert.True(GameGlobals.isTimeAttackRecord);

		GameGlobals.isTimeAttackRecord = false;
		GameGlobals.isStarCollectedOnLevel = false;
		GameGlobals.totalTime = 40f;
		GameGlobals.LevelCompleted();
		Assert.Equal(900, PlayerPrefs.GetInt("Tutorial_RollRight_timeAttackBestScore"));
		Assert.False(GameGlobals.isTimeAttackRecord);
		Assert.Equal(0, PlayerPrefs.GetInt("levelsWithoutShowingAdsCounter"));

		Levels.levelIndex = 2;
		GameGlobals.totalTime = 200f;
		// Index 2 is SimpleRightThenLeft; 200 s would score 1200 − 2000, below zero, and with no
		// star collected no star key is saved.
		GameGlobals.LevelCompleted();
		Assert.False(GameGlobals.isTimeAttackRecord);
		Assert.False(PlayerPrefs.HasKey("SimpleRightThenLeft_star"));
		Assert.Equal(3, PlayerPrefs.GetInt("playerScore"));
		// The total is still the first level's 900, and three completions bring playerScore to 3.
		Assert.Equal(900, PlayerPrefs.GetInt("timeAttackTotalScore"));
		Assert.Equal(1, PlayerPrefs.GetInt("levelsWithoutShowingAdsCounter"));
	}

	[Fact]
	public void LevelLoadedCountsRepeatsOfALevelAndTakesTheModeFromTheSceneName()
	{
		Run("load Tutorial_RollRight", "wait 0.1", "load Tutorial_RollRight", "wait 0.1", "load Tutorial_RollRight", "wait 0.1");
		// The first load is not a repeat; each of the two reloads of the same level counts one
		// failure.
		Assert.Equal(2, GameGlobals.failedLevelCounter);
		Assert.Equal(GameGlobals.GameModes.normal, GameGlobals.gameMode);

		Run("load Endless_RollRight", "wait 0.1", "load Endless_RollRight", "wait 0.1");
		Assert.Equal(0, GameGlobals.failedLevelCounter);
		Assert.Equal(GameGlobals.GameModes.endless, GameGlobals.gameMode);
		Run("load Survivor_Spikes", "wait 0.1");
		Assert.Equal(GameGlobals.GameModes.survivor, GameGlobals.gameMode);
	}

	[Fact]
	public void EachEndlessFlagExtendsTheTimeLessButNeverUnderTwelveSeconds()
	{
		GameGlobals.endTime = 0f;
		GameGlobals.TimeExtended();
		Assert.Equal(20f, GameGlobals.endTime);
		GameGlobals.numberOfCollectedFlagsEndless = 10;
		GameGlobals.TimeExtended();
		// With ten flags the bonus would be 20 − 10 = 10, so the floor of 12 applies: 20 + 12 =
		// 32.
		Assert.Equal(32f, GameGlobals.endTime);
		Assert.Equal(11, GameGlobals.numberOfCollectedFlagsEndless);
	}

	[Fact]
	public void NextLevelWaitsTwoSecondsAndTheLastLeadsToCompletedWhileReloadFollowsTheMode()
	{
		Run("wait 2.1");
		Levels.LoadNextLevel();
		// Both calls come 2.1 s after the start load, yet two calls in a row advance the index
		// only once.
		Levels.LoadNextLevel();
		Run("wait 0.1");
		Assert.Equal(1, Levels.levelIndex);
		Assert.Equal("Tutorial_RollLeft", Scene);

		Levels.levelIndex = Levels.levelNames.Length - 1;
		Run("wait 2");
		Levels.LoadNextLevel();
		Run("wait 0.1");
		Assert.Equal("Completed", Scene);

		Levels.levelIndex = 3;
		Levels.ReloadLevel();
		Run("wait 0.1");
		// In normal mode a reload follows levelIndex (3, SingleJump), not the scene in play; in
		// survivor mode it reloads the survivor scene.
		Assert.Equal("SingleJump", Scene);
		Run("load Survivor_Spikes", "wait 0.1");
		Levels.ReloadLevel();
		Run("wait 0.1");
		Assert.Equal("Survivor_Spikes", Scene);
	}

	[Fact]
	public void RestartAndMainMenuWaitASecondAfterLoadAndTheFadeLoadsOnce()
	{
		// Restart and MainMenu clicked 0.5 s after a load are ignored, so the scene, the counter
		// and the time scale stay as they were.
		Run("load Tutorial_RollRight", "wait 0.5", "press Escape", "click Restart", "click MainMenu", "wait 0.1");
		Assert.Equal("Tutorial_RollRight", Scene);
		Assert.Equal(0, GameGlobals.failedLevelCounter);
		Assert.Equal(1f, Time.timeScale);

		Run("hold Horizontal -1", "wait 4");
		Assert.Equal(1, GameGlobals.failedLevelCounter);
		// The reload after death runs once: one failure is counted and one "Level failed" line is
		// printed.
		Assert.Single(Output.Split('\n'), l => l == "Level failed");
	}
}
