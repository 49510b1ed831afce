/*
 * Plays the first levels through the command runner. Keys and touches roll the ball, and the flag
 * shows the completion panel and saves time, star and score. Death pops the ball and reloads the
 * same level, the pause menu stops time, and the music switches from the intro loop to the main
 * track.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests : GameTest
{
	/// <summary>
	/// Picking a level loads it about two seconds later (see MenuTests), hence the final 2.1 s
	/// wait.
	/// </summary>
	static void PlayFirstLevelFromTheMenu() => Run("load Menu", "wait 0.1", "click Start", "click Level1", "wait 2.1");

	[Fact]
	public void KeysRollTheBallToTheFlagAndTheNextLevelLoads()
	{
		PlayFirstLevelFromTheMenu();
		Assert.Equal("Tap right or press right to roll", Text("uiLabelLevelTip"));
		Run("wait 1");
		// The distance-and-time label stays empty until the first input; after a touch it is
		// filled.
		Assert.Equal(string.Empty, Text("uiLabelDistanceTime"));

		Run("hold Horizontal 1", "wait 1.5");
		Assert.True(Shown("uiPanelLevelCompleted"));
		float time = GameGlobals.totalTime;
		Assert.InRange(time, 0.3f, 1.5f);
		Assert.Equal(Math.Round(time, 2).ToString(), Text("uiLabelCurrentTimeLevelsGameOver"));
		Assert.Equal(Math.Round(time, 2).ToString(), Text("uiLabelBestTimeLevelsGameOver"));
		Assert.True(Shown("uiLabelNewRecordTimeAttack"));
		Assert.True(Shown("uiSpriteStarCollected"));
		Assert.Equal(1, PlayerPrefs.GetInt("Tutorial_RollRight_unlocked"));
		Assert.Equal(1, PlayerPrefs.GetInt("Tutorial_RollRight_star"));
		// Worked: a time of 0.8 s gives 1200 − 8 = 1192 points.
		Assert.Equal(Mathf.RoundToInt(1200f - time * 10f), PlayerPrefs.GetInt("Tutorial_RollRight_timeAttackBestScore"));

		// Releasing the key and waiting lets the next level load by itself after completion.
		Run("hold Horizontal 0", "wait 2.5");
		Assert.Equal("Tutorial_RollLeft", Scene);
		Assert.Equal("Tap left or press left to roll back", Text("uiLabelLevelTip"));
	}

	[Fact]
	public void ATouchOnEitherHalfOfTheScreenRollsTheBallThatWay()
	{
		// A touch at x 1000 rolls the ball right; the later one at x 100 rolls it back left.
		Run("load Tutorial_RollRight", "wait 0.2", "touch 1000 300", "wait 0.5");
		Transform ball = GameObject.Find("PlayerBall").transform;
		float right = ball.position.x;
		Assert.True(right > 0.1f);
		Assert.NotEqual(string.Empty, Text("uiLabelDistanceTime"));
		Run("touch 100 300", "wait 1");
		Assert.True(ball.position.x < right);
	}

	[Fact]
	public void TheFlagOfTheLastLevelLeadsToTheCompletedScene()
	{
		// The last entry of Levels.levelNames has no next level, so its flag leads to the
		// Completed scene.
		Run("load " + Levels.levelNames.Last(), "wait 2", "hold Horizontal 1", "wait 5");
		Assert.Equal("Completed", Scene);
	}

	[Fact]
	public void TouchingDeathPopsTheBallAndTheSameLevelLoadsAgain()
	{
		PlayFirstLevelFromTheMenu();
		Run("hold Horizontal -1", "wait 1");
		Assert.True(Shown("gameObjectBallPop(Clone)"));
		Assert.False(Shown("PlayerBall"));
		Assert.Equal(1, PlayerPrefs.GetInt("playerDeathCounter"));
		Assert.Equal(GameGlobals.GameState.gameOver, GameGlobals.gameState);

		Run("hold Horizontal 0", "wait 2.5");
		Assert.Equal("Tutorial_RollRight", Scene);
		Assert.True(Shown("PlayerBall"));
		// Reloading the same level after the death counts as one failure.
		Assert.Equal(1, GameGlobals.failedLevelCounter);
	}

	[Fact]
	public void PauseResumeRestartMainMenuAndNextLevel()
	{
		PlayFirstLevelFromTheMenu();
		Run("wait 4.1", "click uiButtonPause");
		Assert.True(Shown("uiPanelPause"));
		Assert.Equal(0f, Time.timeScale);
		Run("press Escape");
		Assert.False(Shown("uiPanelPause"));
		Assert.Equal(1f, Time.timeScale);
		Run("press Pause", "click Resume");
		Assert.Equal(1f, Time.timeScale);

		Run("click uiButtonRestart", "wait 0.1");
		// Restart reloads the same level, which also counts as one failure.
		Assert.Equal(1, GameGlobals.failedLevelCounter);
		Run("wait 1", "press Escape", "click MainMenu", "wait 0.1");
		Assert.Equal("Menu", Scene);
		Assert.True(Shown("uiPanelSelectLevel"));

		Run("click Level1", "wait 2.1", "hold Horizontal 1", "wait 1.2", "click NextLevel", "wait 0.1");
		Assert.Equal("Tutorial_RollLeft", Scene);
	}

	[Fact]
	public void IntroMusicLoopsUntilTheFirstInputThenTheMainMusicPlaysAndFadesAtGameOver()
	{
		Run("load Tutorial_RollRight", "wait 0.5");
		MusicHandler music = Find<MusicHandler>("Music");
		Assert.True(music.audioSourceLoopingIntroMusic.isPlaying);
		Assert.False(music.audioSourceMainMusic.isPlaying);
		Assert.True(music.audioSourceLoopingIntroMusic.volume < 1f);

		Run("hold Horizontal -1", "wait 0.1");
		Assert.False(music.audioSourceLoopingIntroMusic.isPlaying);
		Assert.True(music.audioSourceMainMusic.isPlaying);
		Run("wait 1");
		// Rolling left runs the ball into death, as in the death test, so a second later the main
		// music has faded below full volume.
		Assert.True(music.audioSourceMainMusic.volume < 1f);
	}
}
