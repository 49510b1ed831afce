/*
 * Play-mode tests that drive the game through scripted input and then check scene names, UI
 * labels, saved prefs, log output and requests a local server received. Each test sets its own
 * environment variables and input sequence, and some depend on the game clock to space full-screen
 * ads. Fail and Purchase are shared helpers: Fail repeats a scripted death, and Purchase calls the
 * store handler directly to complete a purchase.
 */
using System;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class ServicesTests : GameTest
{
	// Rolls left into the spike, then lets go while the level fades and loads again.
	static void Fail(int times)
	{
		// Each pass takes three seconds of game time, so Fail(n) costs 3n seconds before the
		// caller's next step.
		for (int i = 0; i < times; i++)
			Run("hold Horizontal -1", "wait 1", "hold Horizontal 0", "wait 2");
	}

	/// <summary>
	/// Splitting on the text yields one more piece than there are matches: with "ad shown x ad
	/// shown" as the output, splitting on "ad shown" gives three pieces, so the count is two, and
	/// an empty output gives zero.
	/// </summary>
	int Count(string text) => Output.Split(text).Length - 1;

	static void Purchase(string storeObject)
	{
		// Takes the first product of the static store controller, so the controller must already
		// be set up with at least one product.
		Find<StoreHandler>(storeObject).ProcessPurchase(new PurchaseEventArgs(StoreHandler.m_StoreController.products.all[0]));
	}

	[Fact]
	public void ThreeFailuresShowTheCheatButtonWhoseAdSkipsTheLevel()
	{
		Run("load Tutorial_RollRight");
		// Two deaths must not yet bring up the button, and the third must bring it up.
		Fail(2);
		Assert.False(Shown("uiButtonCheat"));
		Fail(1);
		// The button is checked only after an extra second has passed.
		Run("wait 1");
		Assert.True(Shown("uiButtonCheat"));
		Run("click uiButtonCheat", "wait 0.1");
		Assert.Contains("Rewarded video ad shown", Output);
		Assert.Equal("Tutorial_RollLeft", Scene);
	}

	[Fact]
	public void WithoutAnAdTheCheatButtonWaitsForSixFailures()
	{
		// Both networks are told to have no fill, so this run needs six deaths before the button
		// shows.
		Environment.SetEnvironmentVariable("ADS_NO_FILL", "admob,unity");
		Run("load Tutorial_RollRight");
		Fail(5);
		Assert.False(Shown("uiButtonCheat"));
		Fail(1);
		Run("wait 1", "click uiButtonCheat", "wait 0.1");
		Assert.Equal("Tutorial_RollLeft", Scene);
		Assert.DoesNotContain("skipLevel", Output);
	}

	[Fact]
	public void OnAndroidLevelsReportToGooglePlayAndItsScreensOpen()
	{
		Environment.SetEnvironmentVariable("UNITY_PLATFORM", "Android");
		// Before the player has signed in, a failed level reports no achievement steps and goes on.
		Run("load Tutorial_RollRight", "wait 1", "hold Horizontal -1", "wait 1", "hold Horizontal 0");
		Assert.DoesNotContain("Exception", Output);
		Run("load Intro", "wait 5", "click Start", "click Level1", "wait 3", "hold Horizontal 1", "wait 1.5", "hold Horizontal 0");
		Assert.Equal("RANK: 1", Text("uiLabelRankTimeAttack"));
		// A local function, so each call reads the step count as it stands at that moment.
		int Hero() => PlayGamesPlatform.Instance.GetAchievement(GPGSIds.achievement_hero).CurrentSteps;
		Assert.Equal(2, Hero());
		Run("wait 2", "hold Horizontal 1", "wait 1", "hold Horizontal 0", "wait 2");
		Assert.Contains("Diff on progress reporting: 0.5", Output);
		// A progress diff of 0.5 is logged here, yet the step count stays at 2.
		Assert.Equal(2, Hero());
		Run("hold Horizontal -1", "wait 2", "hold Horizontal 0", "wait 3", "press Escape", "click MainMenu", "wait 0.1", "click Back", "click uiButtonAchievements", "click uiButtonScoreBoard");
		Assert.Contains("Achievements: YOUR_BASIC_TUTORIAL_COMPLETE_ACHIEVEMENT_ID 100%, YOUR_HERO_ACHIEVEMENT_ID 5 steps", Output);
		Assert.Contains("Leaderboards: YOUR_SCORE_LEADERBOARD_ID 4, YOUR_TIME_ATTACK_LEADERBOARD_ID " + PlayerPrefs.GetInt("timeAttackTotalScore"), Output);
	}

	[Fact]
	public void StoreSellsNoAdsUnpaidUntilATestPurchase()
	{
		Serve();
		Run("load Menu", "wait 1", "click uiButtonStore");
		Assert.Equal("only $1.99", Text("uiLabelPrice"));
		Run("click uiButtonBuy", "click uiButtonBuy", "wait 0.5", "click uiButtonRestore");
		server.Stop();
		// The buy button is clicked twice, but exactly one SetLogger request may carry the
		// failed-purchase header.
		Assert.Single(server.Received, r => r.StartsWith("SetLogger") && r.Contains("logHeader=IAP_PURCHASE_FAILED"));
		Assert.Equal("FAILED, TRY AGAIN!", Text("uiLabelRestore"));
		// The failed purchase and restore leave ads switched on until the direct purchase below.
		Assert.True(GameGlobals.showAds);
		Purchase("MainMenu");
		Run("wait 0.1");
		Assert.False(GameGlobals.showAds);
		Assert.True(Shown("uiPanelStorePanelSuccessful"));
	}

	[Fact]
	public void BannerHidesInMenusAndAFullScreenAdResetsTheCounter()
	{
		Run("load Tutorial_RollRight", "hold Horizontal 1", "wait 1.5", "hold Horizontal 0", "load Menu", "wait 0.1");
		// The banner must be shown before it is hidden.
		Assert.True(Output.IndexOf("Banner ad shown") < Output.IndexOf("Banner ad hidden"));
		// Waiting 80 seconds moves past the spacing between full-screen ads before the Endless
		// run.
		Run("wait 80", "click GameModes", "click Endless", "wait 1", "hold Horizontal -1", "wait 2", "hold Horizontal 0");
		Assert.Equal(1, PlayerPrefs.GetInt("levelsWithoutShowingAdsCounter"));
		Run("click Restart");
		Assert.Contains("Interstitial ad shown", Output);
		Assert.Equal(0, PlayerPrefs.GetInt("levelsWithoutShowingAdsCounter"));
	}

	[Fact]
	public void FullScreenAdsComeAtMostEvery80SecondsWithUnityAdsAsFallback()
	{
		// Only 78.5 seconds have passed, which is under 80, so no interstitial may appear yet.
		Run("load Tutorial_RollRight", "wait 78.5", "click uiButtonRestart");
		Assert.DoesNotContain("Interstitial ad shown", Output);
		Environment.SetEnvironmentVariable("ADS_NO_FILL", "admob");
		// This gives 83 seconds in total and then another restart after 78, so the count below
		// must stay at one.
		Run("wait 4.5", "click uiButtonRestart", "wait 78", "click uiButtonRestart");
		Assert.Equal(1, Count("Interstitial ad shown"));
		Assert.DoesNotContain("Unity Ads shows", Output);
		// After 82.5 more seconds the fallback network must show its video.
		Run("wait 4.5", "click uiButtonRestart");
		Assert.Contains("Unity Ads shows video", Output);
	}

	[Fact]
	public void AdsOrBuyGoesOnToTheNextLevelWithAdsOrAfterAPurchase()
	{
		Run("wait 2", "load AdsOrBuy", "wait 0.1", "click ContinueWithAds", "wait 0.1");
		Assert.Equal("Tutorial_RollLeft", Scene);
		Run("wait 2", "load AdsOrBuy", "wait 0.1", "click uiButtonBuy", "wait 0.1");
		Assert.True(Shown("panelQuestion"));
		Purchase("AdsOrBuy");
		Run("wait 0.1", "click Continue", "wait 0.1");
		Assert.Equal("SimpleRightThenLeft", Scene);
	}

	[Fact]
	public void MoreGamesSkipsThisGameAndOpensTheStorePage()
	{
		Run("load Menu", "wait 0.1", "click uiButtonMoreGames", "wait 0.1");
		Assert.Equal("SUPER JUMPY BALL", Text("headerLabel"));
		Assert.True(Shown("uiSpriteAndroid") && !Shown("uiSpriteApple"));
		// Three steps forward and one step back must land on the game whose store page opens.
		Run("click NextGame", "click NextGame", "click NextGame");
		Assert.Equal("Traffic Race 3D 2", Text("headerLabel"));
		Run("click PreviousGame", "click PlayGame");
		Assert.Equal("Snake vs Snake", Text("headerLabel"));
		Assert.Contains("startActivity android.intent.action.VIEW market://details?id=com.normeza.nu.SnakevsSnake", Output);
		Assert.Contains("Analytics OtherGameClicked name=SnakeVsSnake", Output);
	}
}
