/*
 * Holds one parsed leaderboard row as strings (name, score, unique ID and country code);
 * HallOfFameHandler creates these and reads them to fill rows.
 */
using System;
using UnityEngine;

public class HighScoreListItem
{
	public string playerName = String.Empty;
	public string playerScore = String.Empty;
	public string playerUniqueID = String.Empty;
	public string countryCode = String.Empty;

	public HighScoreListItem (string playerName_, string playerScore_, string playerUniqueID_, string countryCode_)
	{
		playerName = playerName_;
		playerScore = playerScore_;
		playerUniqueID = playerUniqueID_;
		countryCode = countryCode_;
	}
	
}
