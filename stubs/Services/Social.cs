// Stand-in for Unity's Social API (UnityEngine.Social, UnityEngine.SocialPlatforms): it forwards to the
// active platform; until Google Play Games is activated that is a local platform with nobody signed in.
using System;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}

	public interface IScore
	{
		int rank { get; }
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportScore(long score, string board, Action<bool> callback);
		void ReportProgress(string achievementID, double progress, Action<bool> callback);
		void ShowAchievementsUI();
		void ShowLeaderboardUI();
	}

	// Nobody signs in here: every call answers false and nothing is shown.
	class LocalPlatform : ISocialPlatform, ILocalUser
	{
		public ILocalUser localUser => this;
		public bool authenticated => false;
		public void Authenticate(Action<bool> callback) => callback(false);
		public void ReportScore(long score, string board, Action<bool> callback) => callback(false);
		public void ReportProgress(string achievementID, double progress, Action<bool> callback) => callback(false);
		public void ShowAchievementsUI() => Debug.Log("Social: not signed in");
		public void ShowLeaderboardUI() => Debug.Log("Social: not signed in");
	}
}

namespace UnityEngine
{
	using UnityEngine.SocialPlatforms;

	public static class Social
	{
		public static ISocialPlatform Active { get; set; } = new LocalPlatform();
		public static ILocalUser localUser => Active.localUser;
		public static void ReportScore(long score, string board, Action<bool> callback) => Active.ReportScore(score, board, callback);
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) => Active.ReportProgress(achievementID, progress, callback);
		public static void ShowAchievementsUI() => Active.ShowAchievementsUI();
		public static void ShowLeaderboardUI() => Active.ShowLeaderboardUI();
	}
}
