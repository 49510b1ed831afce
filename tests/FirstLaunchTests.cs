/*
 * Starts the game twice on one PlayerPrefs file. The first start must create the player's ID,
 * name, test group and country, and count one play. The second start must keep the ID and count
 * two plays.
 */
using UnityEngine;
using Xunit;

public class FirstLaunchTests : GameTest
{
	[Fact]
	public void FirstLaunchSetsUpThePlayerAndASecondCountsUp()
	{
		Run("load Menu", "wait 0.1");

		string uniqueId = PlayerPrefs.GetString("playerUniqueID");
		Assert.True(uniqueId.Length > 30);
		Assert.Equal(1, PlayerPrefs.GetInt("numberOfTimesPlayed"));
		Assert.NotEqual(string.Empty, PlayerPrefs.GetString("PlayerName"));
		Assert.Contains(PlayerPrefs.GetString("ABTestGroup"), new[] { "A", "B" });
		Assert.Equal("us", PlayerPrefs.GetString("CountryCode"));
		Assert.Contains("Analytics GameVersion version=1.4.7", Output);

		// Clearing the flag and rereading the saved file make the one-time setup run again, as on
		// a relaunch.
		GameGlobals.isOneTimeSetupCompleted = false;
		PlayerPrefs.Reload();
		Run("load Menu", "wait 0.1");
		Assert.Equal(2, PlayerPrefs.GetInt("numberOfTimesPlayed"));
		Assert.Equal(uniqueId, PlayerPrefs.GetString("playerUniqueID"));
	}
}
