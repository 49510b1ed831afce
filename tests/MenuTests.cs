/*
 * Drives the intro and the main menu by clicks and key presses. Panels open and close, and outside
 * links are printed rather than opened. The audio switch survives a relaunch, skins unlock by star
 * count, and the level grid shows locks and stars. Screen size and gamepad change the layout.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
	[Fact]
	public void IntroOpensTheMenuOnceItHasPlayed()
	{
		// The intro must last between 2.5 and 3.5 s before the menu loads.
		Run("wait 2.5");
		Assert.Equal("Intro", Scene);
		Run("wait 1");
		Assert.Equal("Menu", Scene);
		Assert.True(Shown("uiPanelMain"));
	}

	[Fact]
	public void MenuPanelsOpenAndBackReturns()
	{
		Run("load Menu", "wait 0.5", "click GameModes");
		Assert.True(Shown("uiPanelSelectEndlessGameMode"));
		Assert.False(Shown("uiPanelMain"));
		Run("press Escape");
		Assert.True(Shown("uiPanelMain"));

		// B closes the more-games panel and Start opens the level select, as the Back and start
		// buttons do.
		Run("click uiButtonMoreGames", "press B");
		Assert.True(Shown("uiPanelMain"));
		Run("press Start");
		Assert.True(Shown("uiPanelSelectLevel"));
		Run("click Back", "click uiButtonStore");
		Assert.True(Shown("uiPanelMainStorePanel"));
		Run("press Escape", "click Review");
		Assert.True(Shown("uiPanelReviewPanel"));
		Run("click Rate", "press Escape", "click Twitter", "click Facebook", "click Website", "click Newsletter", "click NewLevels");
		Assert.Contains("startActivity android.intent.action.VIEW market://details?id=com.example.SuperBounceBallMaze", Output);
		Assert.Contains("OpenURL https://twitter.com/example_dev", Output);
		Assert.Contains("OpenURL https://www.facebook.com/ExampleGameStudio", Output);
		Assert.Contains("OpenURL http://blog.gamestudio.example/super-bounce-ball-maze/", Output);
		Assert.Contains("OpenURL http://eepurl.com/example", Output);
		Assert.Contains("OpenURL https://goo.gl/example", Output);

		Run("press Escape", "click PowerOff");
		Assert.True(Engine.quitRequested);
	}

	[Fact]
	public void AudioOffIsKeptAcrossLaunches()
	{
		Run("load Menu", "wait 0.1", "click Audio");
		Assert.Equal(1, PlayerPrefs.GetInt("AudioOff"));
		Assert.Equal(0f, AudioListener.volume);
		Assert.True(Shown("audioOff"));

		// Rereading the prefs file and resetting the static volume mirror a new launch; the saved
		// AudioOff must mute again when the menu loads.
		PlayerPrefs.Reload();
		AudioListener.volume = 1f;
		Run("load Menu", "wait 0.1");
		Assert.Equal(0f, AudioListener.volume);
		Assert.False(Shown("audioOn"));
		Run("click Audio");
		Assert.Equal(1f, AudioListener.volume);
		Assert.True(Shown("audioOn"));
	}

	static void CollectStars(int count)
	{
		// Marks the first count levels of Levels.levelNames as starred; the skin locks below read
		// this star count.
		foreach (string level in Levels.levelNames.Take(count))
			PlayerPrefs.SetInt(level + "_star", 1);
	}

	[Fact]
	public void SkinsUnlockWithStarsAndTheChosenOneIsWornInLevels()
	{
		CollectStars(2);
		Run("load Menu", "wait 0.1", "click NextSkin");
		Assert.True(Shown("lockedContainer"));
		// With 2 stars the next skin needs 3, so it stays locked and the saved choice stays at
		// skin 0.
		Assert.Equal("3X", Text("uiLabelStarsRequried"));
		Assert.Equal(0, PlayerPrefs.GetInt("playerSkinID"));
		Assert.Equal("skin1", GameObject.Find("PlayerBall").GetComponent<SpriteRenderer>().sprite.name);

		CollectStars(13);
		// LB steps through skins like the arrows; there are now 13 stars, because the first 13
		// levels include the earlier 2.
		Run("press LB", "press LB");
		Assert.Equal("30X", Text("uiLabelStarsRequried"));
		Run("click PreviousSkin", "click PreviousSkin", "click PreviousSkin", "click PreviousSkin");
		Assert.Equal("14X", Text("uiLabelStarsRequried"));
		Run("press LB");
		Assert.False(Shown("lockedContainer"));
		// The last step lands on a skin that 13 stars unlock, so it is chosen and saved as ID 5.
		Assert.Equal(5, PlayerPrefs.GetInt("playerSkinID"));

		Run("load Tutorial_RollRight", "wait 0.1", "show");
		Assert.Contains("PlayerBall (skin5)", Output);
	}

	[Fact]
	public void LevelSelectShowsNumbersLocksAndStarsAndLoadsTheLevel()
	{
		PlayerPrefs.SetInt("Tutorial_RollRight_unlocked", 1);
		PlayerPrefs.SetInt("Tutorial_RollRight_star", 1);
		Run("load Menu", "wait 0.1", "click Start", "show");
		// One starred level must give exactly one "Star" line in the printed object tree.
		Assert.Single(Output.Split('\n'), line => line.Trim() == "Star");

		Assert.Equal("2", Find<LevelPickerHandler>("Level2").GetComponentInChildren<UILabel>().text);
		Assert.True(Find<UIButton>("Level2").isEnabled);
		// With only the first level's unlock key set, level 2 is playable and level 3 is locked.
		Assert.False(Find<UIButton>("Level3").isEnabled);
		Assert.True(Find<LevelPickerHandler>("Level3").uiSpriteLevelLocked.gameObject.activeSelf);
		Assert.True(Find<LevelPickerHandler>("Level1").uiSpriteStar.gameObject.activeSelf);
		Assert.False(Find<LevelPickerHandler>("Level2").uiSpriteStar.gameObject.activeSelf);

		Run("click Level3", "wait 0.1");
		Assert.Equal("Menu", Scene);
		// A level pick waits about two seconds before loading: at 1.9 s the scene is still Menu,
		// and by 2.1 s it has changed.
		Run("click Level2", "wait 1.9");
		Assert.Equal("Menu", Scene);
		Assert.Equal(0f, Find<UIPanel>("tweenAlphaFadeOut").alpha);
		Run("wait 0.2");
		Assert.Equal("Tutorial_RollLeft", Scene);
	}

	[Fact]
	public void ScreenHelpersFollowTheScreenAndTheGamepad()
	{
		// A portrait 720×1280 screen gives a camera aspect of 0.5625, and the menu ball is scaled
		// and placed for it.
		Screen.width = 720;
		Screen.height = 1280;
		Run("gamepad Xbox Wireless Controller");
		Run("load Menu", "wait 0.1");
		GameObject ball = GameObject.Find("PlayerBall");
		Assert.Equal(1.5f, ball.transform.localScale.x);
		Assert.True(ball.GetComponent<Rigidbody2D>().isKinematic);
		Assert.Equal(-3f, ball.transform.position.x, 3);
		Assert.Equal(-1f, ball.transform.position.y, 3);
		Assert.True(Shown("GamepadHint"));
		Assert.False(Shown("TouchHint"));
		Assert.False(Shown("PowerOff"));

		Run("click Start", "hold Vertical 1", "wait 1.5");
		Assert.True(GameObject.Find("LevelGrid").transform.localPosition.y < 0f);

		Run("load Tutorial_RollRight", "wait 0.1");
		// In a level, the orthographic size becomes 16 for this portrait screen.
		Assert.Equal(16f, Camera.main.orthographicSize);
	}
}
