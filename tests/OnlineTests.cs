/*
 * Runs the game against the local GameServer started by Serve. It covers the country lookup, the
 * version check, score posting, the hall of fame, the survey and rate flow per platform, and the
 * analytics and log calls. Other players' scores are posted over HTTP first, and the game's own
 * requests are read back from the server's received lines. Hall-of-fame rows are flattened to
 * strings so whole tables can be compared.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using UnityEngine;
using UnityEngine.Analytics;
using Xunit;

// Each test runs with the GameServer on a free loopback port, the game pointed at it by WWW_SERVER.
public class OnlineTests : GameTest
{
	/// <summary>
	/// Every test starts with a server that reports 1.4.7 as the newest version and DE as the
	/// country.
	/// </summary>
	public OnlineTests() => Serve();

	// Another player's score, posted as the game posts one.
	void Post(string game, string name, string country, int points)
	{
		// Using the name as playerUniqueID as well makes each post a separate player.
		var form = new Dictionary<string, string> { ["gameName"] = "SuperBounceBallMaze_" + game, ["points"] = points.ToString(), ["playerName"] = name, ["playerUniqueID"] = name, ["countryNameISO"] = country };
		using HttpClient client = new HttpClient();
		// Reading .Result blocks until the server has answered, so the score is stored before the
		// game asks for the list.
		client.PostAsync(Environment.GetEnvironmentVariable("WWW_SERVER") + "/API_General.asmx/SetRankDataFIXED", new FormUrlEncodedContent(form)).Result.Dispose();
	}

	/// <summary>
	/// Picks the latest received line for that method; returning an empty string instead of null
	/// lets Assert.Contains fail plainly when nothing was sent.
	/// </summary>
	string Sent(string method) => server.Received.LastOrDefault(line => line.StartsWith(method + " ")) ?? string.Empty;

	// Each row of the hall of fame: rank, name, score, flag, and "red" on the player's own row.
	static string[] Rows() => Find<UIGrid>("uiHighScoreGrid").GetChildList().Select(row =>
	{
		UILabel[] labels = row.GetComponentsInChildren<UILabel>();
		bool red = labels.Single(l => l.gameObject.name == "nameLabel").color.Equals(Color.red);
		return string.Join(" ", labels.Select(l => l.text)) + " " + row.GetComponentInChildren<UISprite>().spriteName + (red ? " red" : string.Empty);
	}).ToArray();

	static string Me => PlayerPrefs.GetString("PlayerName");

	[Fact]
	public void TheCountryComesFromTheLookUpAndAChosenOneIsKept()
	{
		Run("load Menu", "wait 0.1");
		// The server reports DE, and the game stores it in lowercase.
		Assert.Equal("de", PlayerPrefs.GetString("CountryCode"));

		PlayerPrefs.SetString("CountryCode", "fr");
		// A country already saved is not replaced by the lookup on the next setup.
		GameGlobals.isOneTimeSetupCompleted = false;
		Run("load Menu", "wait 0.1");
		Assert.Equal("fr", PlayerPrefs.GetString("CountryCode"));
	}

	[Fact]
	public void AnOlderVersionGetsTheUpdatePanelTheCurrentOneDoesNot()
	{
		// A newer version on the server, 1.5.0 against the game's 1.4.7, shows the update panel
		// instead of the main one.
		Serve("1.5.0");
		Run("load Menu", "wait 0.1");
		Assert.True(Shown("uiPanelUpdate"));
		Assert.False(Shown("uiPanelMain"));
		Run("click Update");
		Assert.Contains("startActivity android.intent.action.VIEW market://details?id=com.example.SuperBounceBallMaze", Output);
		Assert.True(Shown("uiPanelMain"));

		Serve("1.4.7");
		// The flag is cleared so that the version check runs again on this load.
		GameGlobals.checkedForUpdate = false;
		Run("load Menu", "wait 0.1");
		Assert.False(Shown("uiPanelUpdate"));
		Assert.True(Shown("uiPanelMain"));
	}

	[Fact]
	public void OnlyAnHttpOrHttpsUrlInTheUpdateAnswerOpensThePanel()
	{
		foreach ((string url, bool opens) in new[] { ("http://example.com/u", true), ("ftp://example.com/u", false), ("httpfoo", false) })
		{
			Serve("1.5.0", url);
			GameGlobals.checkedForUpdate = false;
			Run("load Menu", "wait 0.1");
			Assert.Equal(opens, Shown("uiPanelUpdate"));
		}
	}

	[Fact]
	public void ASurvivorRunSendsTheScoreShowsTheRankAndTheHallOfFame()
	{
		Post("Survivor_Spikes", "Ann", "DE", 100000);
		Post("Survivor_Spikes", "Bob", "US", 1);
		Run("load Survivor_Spikes", "hold Horizontal -1", "wait 3");
		int points = PlayerPrefs.GetInt("Survivor_Spikes_surviorBestScore");
		Assert.Contains("gameName=SuperBounceBallMaze_Survivor_Spikes&points=" + points + "&", Sent("SetRankDataFIXED"));
		// The posted score lies between the scores 100000 and 1, hence rank 2.
		Assert.Equal("RANK: 2", Text("uiLabelRank"));

		Run("click HallOfFame", "wait 0.1");
		Assert.Equal("Hall of fame Survivor", Text("uiLabelHallOfFame"));
		// Country codes appear in lowercase as flag sprite names, and only the player's own row is
		// red.
		Assert.Equal(new[] { "1. Ann 100000 de", "2. " + Me + " " + points + " de red", "3. Bob 1 us" }, Rows());

		Run("click uiButtonLocalCountry");
		// The local list keeps only the rows of the player's own country, de.
		Assert.Equal(new[] { "1. Ann 100000 de", "2. " + Me + " " + points + " de red" }, Rows());
		Run("click uiButtonWorld");
		Assert.Equal(3, Rows().Length);
	}

	[Fact]
	public void ATimeAttackListShowsItsOwnScoresWithTheFlagsTheAtlasHasOrEu()
	{
		Post("TimeAttack", "Ann", "XX", 1199);
		Post("TimeAttack", "Bob", "USA", 3);
		Post("Survivor_Spikes", "Cid", "SE", 5);
		Run("load Tutorial_RollRight", "hold Horizontal 1", "wait 1.5");
		Assert.Contains("points=" + PlayerPrefs.GetInt("timeAttackTotalScore") + "&", Sent("SetRankDataFIXED"));
		Assert.Equal("RANK: 2", Text("uiLabelRankTimeAttack"));
		Assert.False(Shown("uiLabelRank"));

		Run("click HallOfFame", "wait 0.1");
		Assert.Equal("Hall of fame Time Attack", Text("uiLabelHallOfFame"));
		// An unknown code ("XX") shows "eu", a three-letter one ("USA") shows no sprite, and the
		// survivor score posted alongside stays out of this list.
		Assert.Equal(new[] { "1. Ann 1199 eu", "2. " + Me + " " + PlayerPrefs.GetInt("timeAttackTotalScore") + " de red", "3. Bob 3 " }, Rows());
	}

	[Fact]
	public void TheHallOfFameSaysGeneralErrorOnAShortListAndDownloadErrorWithNoServer()
	{
		Post("Survivor_Spikes", "Ann", "DE", 100000);
		Run("load Survivor_Spikes", "hold Horizontal -1", "wait 3", "click HallOfFame", "wait 0.1");
		Assert.Equal("GENERAL ERROR", Text("uiLabelStatus"));
		// With only one other score, the answer counts as too short and no rows are drawn.
		Assert.Empty(Rows());

		server.Stop();
		// With the server stopped, a restart and a new run make the download fail.
		Run("click Close", "click Restart", "wait 2", "click HallOfFame", "wait 0.1");
		Assert.Equal("DOWNLOAD ERROR", Text("uiLabelStatus"));
	}

	[Fact]
	public void ANameAndCountryChangedInTheHallOfFameGoWithTheNextScore()
	{
		Run("load Survivor_Spikes", "hold Horizontal -1", "wait 3", "click HallOfFame", "wait 0.1", "click ChangeName");
		Assert.Equal("de", Text("uiContryLabel"));
		Run("type pilotName Zed", "click NextFlag", "click Save");
		Assert.Equal("Zed", PlayerPrefs.GetString("PlayerName"));
		Assert.Equal("dk", PlayerPrefs.GetString("CountryCode"));
		Assert.True(Shown("uiPanelHallOfFame"));

		Run("click Close", "click Restart", "wait 2");
		Assert.Contains("&playerName=Zed&", Sent("SetRankDataFIXED"));
		// The next posted score carries the new name, with the country in uppercase as the last
		// field.
		Assert.EndsWith("&countryNameISO=DK", Sent("SetRankDataFIXED"));
	}

	[Fact]
	public void OnAndroidTheSurveyAnswerIsSentThenTheRatePanelOpensTheStorePage()
	{
		// The game reads its platform from UNITY_PLATFORM; GameTest clears it before each test.
		Environment.SetEnvironmentVariable("UNITY_PLATFORM", "Android");
		Run("load Completed", "click Yes", "wait 0.1");
		Assert.Contains("response=Yes&platform=Android", Sent("SetSurveyResponse"));
		Assert.True(Shown("uiPanelRate"));

		Run("click Rate", "wait 0.1");
		Assert.Contains("startActivity android.intent.action.VIEW market://details?id=com.example.SuperBounceBallMaze", Output);
		Assert.Equal("Menu", Scene);
		Assert.Equal(1, PlayerPrefs.GetInt("reviewProvided"));

		// A Windows Store build shows the rate panel too, and rating there starts nothing of Android's.
		Environment.SetEnvironmentVariable("UNITY_PLATFORM", "WSAPlayerX64");
		PlayerPrefs.SetInt("reviewProvided", 0);
		int before = Output.Length;
		Run("load Completed", "click Yes", "wait 0.1", "click Rate", "wait 0.1");
		// Only output written after this point is checked, so the Android lines from the first
		// half do not count.
		Assert.DoesNotContain("startActivity", Output.Substring(before));
		Assert.Equal("Menu", Scene);
	}

	[Fact]
	public void TheSurveyGoesBackToTheStartOnANoElsewhereOrOnceRated()
	{
		// Each case skips the rate panel: an answer of No, a platform other than Android, or a
		// review already given.
		foreach ((string platform, string answer, int rated) in new[] { ("Android", "No", 0), ("LinuxPlayer", "Yes", 0), ("Android", "Yes", 1) })
		{
			Environment.SetEnvironmentVariable("UNITY_PLATFORM", platform);
			PlayerPrefs.SetInt("reviewProvided", rated);
			Run("load Completed", "click " + answer, "wait 0.1");
			Assert.Contains("response=" + answer, Sent("SetSurveyResponse"));
			Assert.Equal("Intro", Scene);
		}
	}

	[Fact]
	public void AnalyticsAndServerLogsFollowLaunchLevelsFocusAndStoreFailures()
	{
		Run("load Tutorial_RollRight", "wait 0.1", "focus off");
		Assert.Contains("GameVersion version=1.4.7", Analytics.recorded);
		Assert.Contains("LevelLoaded name=Tutorial_RollRight", Analytics.recorded);
		Assert.Contains("GameMode name=normal", Analytics.recorded);
		Assert.Contains("OnLostFocus LevelName=Tutorial_RollRight, FailedLevelCounter=0", Analytics.recorded);
		Run("wait 0.1");
		// The log reaches the server a frame later, with the game's semicolon encoded as %3B in
		// the form.
		Assert.Contains("logHeader=OnLostFocus&logData=Tutorial_RollRight%3B0", Sent("SetLogger"));

		Run("focus on", "hold Horizontal 1", "wait 1.5");
		Assert.Contains("completedLevelNumber=0", Sent("SetLevelStats"));

		Run("hold Horizontal 0", "load Menu", "wait 0.1", "click uiButtonStore", "click uiButtonBuy", "wait 0.1");
		// The store purchase fails with PaymentDeclined, and the log pairs that reason with the
		// country de.
		Assert.Contains("logHeader=IAP_PURCHASE_FAILED&logData=PaymentDeclined%3Bde", Sent("SetLogger"));
	}
}
