/*
 * Shared helpers for debug-gated logging, random player names, per-level tip text, and game-over
 * messages picked by thresholds. Log calls do nothing unless GameGlobals.isDebugEnabled is set,
 * which Program.Main does for --debug.
 */
using UnityEngine;

public static class CGUtils
{
	static string[] nameBeginnings = { "Bouncy", "Rolling", "Super", "Speedy", "Lucky", "Brave", "Tiny", "Mighty" };
	static string[] nameEndings = { "Ball", "Roller", "Bouncer", "Marble", "Orb" };

	public static void DebugLog(string message)
	{
		if (GameGlobals.isDebugEnabled)
			Debug.Log(message);
	}

	public static void DebugLogError(string message)
	{
		if (GameGlobals.isDebugEnabled)
			Debug.LogError(message);
	}

	// A name for the local player's high score entries until the player picks one
	public static string CreateRandomName()
	{
		// Integer Random.Range excludes its upper bound. That gives one of 8 beginnings, one of 5
		// endings and a number from 10 to 99.
		return nameBeginnings[Random.Range(0, nameBeginnings.Length)] + nameEndings[Random.Range(0, nameEndings.Length)] + Random.Range(10, 100);
	}

	// The tip shown as a level starts
	public static string GetLeveTipText(string sceneName)
	{
		switch (sceneName)
		{
			case "Tutorial_RollRight":
				return "Tap right or press right to roll";
			case "Tutorial_RollLeft":
				return "Tap left or press left to roll back";
			case "TutorialGravitySwitch":
				return "Hit the switch to turn gravity upside down";
			case "Tutorial_BounceObstacle":
				return "Bounce pads throw you up";
			case "Tutorial_WeightTrigger":
				return "Stay on the switch to keep the door open";
			case "Tutorial_Fans":
				return "Let the fans blow you up";
			case "TutorialGhosts":
				return "Ghosts follow you, keep rolling";
			case "Endless_RollRight":
				return "Reach the next flag before the time runs out";
			case "Survivor_Spikes":
				return "Dodge the falling spikes as long as you can";
			default:
				return string.Empty;
		}
	}

	// Endless: distance in meters
	public static string GetGameOverMessage(int distance)
	{
		return GetMessageForResult(distance, 50, 150, 300);
	}

	// Survivor: time in hundredths of a second
	public static string GetGameOverMessageSurvivor(int score)
	{
		return GetMessageForResult(score, 1000, 2000, 4000);
	}

	static string GetMessageForResult(int result, int good, int great, int amazing)
	{
		// Checked from the highest threshold down, so the first match wins. For example, an
		// endless distance of 200 passes 150 but not 300, giving "GREAT RUN!". A survivor score of
		// 2500 hundredths also gives "GREAT RUN!".
		if (result >= amazing)
			return "AMAZING!";
		if (result >= great)
			return "GREAT RUN!";
		if (result >= good)
			return "GOOD RUN!";
		return "NICE TRY!";
	}

	// Escape (Android back) or the gamepad's B button
	public static bool isBackButtonPressed()
	{
		// True only in the frame the key or button goes down.
		return Input.GetKeyDown(KeyCode.Escape) || Input.GetButtonDown("B");
	}
}
