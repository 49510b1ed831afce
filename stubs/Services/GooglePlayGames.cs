// Stand-in for Google Play Games (sign-in service): one local player signs in at once; scores, achievement
// progress and steps are kept in memory and every report answers true; an achievement is known only once the
// player has signed in; the screens print what they hold.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
	public enum LeaderboardStart { TopScores, PlayerCentered }
	public enum LeaderboardCollection { Public, Social }
	public enum LeaderboardTimeSpan { Daily, Weekly, AllTime }

	public class Achievement
	{
		public int CurrentSteps { get; internal set; }
	}

	public class PlayerScore : IScore
	{
		public int rank { get; internal set; }
	}

	public class LeaderboardScoreData
	{
		public bool Valid { get; internal set; }
		public IScore PlayerScore { get; internal set; }
	}
}

namespace GooglePlayGames
{
	using GooglePlayGames.BasicApi;

	public class PlayGamesPlatform : ISocialPlatform, ILocalUser
	{
		public static PlayGamesPlatform Instance { get; private set; } = new PlayGamesPlatform();
		readonly Dictionary<string, long> scores = new Dictionary<string, long>();
		readonly Dictionary<string, double> progress = new Dictionary<string, double>();
		readonly Dictionary<string, int> steps = new Dictionary<string, int>();

		public static PlayGamesPlatform Activate()
		{
			Social.Active = Instance;
			return Instance;
		}

		public ILocalUser localUser => this;
		public bool authenticated { get; private set; }

		public void Authenticate(Action<bool> callback)
		{
			authenticated = true;
			callback(true);
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			scores[board] = scores.TryGetValue(board, out long best) ? Math.Max(best, score) : score;
			callback(true);
		}

		public void ReportProgress(string achievementID, double achieved, Action<bool> callback)
		{
			progress[achievementID] = achieved;
			callback(true);
		}

		public void IncrementAchievement(string achievementID, int stepsToIncrement, Action<bool> callback)
		{
			steps[achievementID] = steps.GetValueOrDefault(achievementID) + stepsToIncrement;
			callback(true);
		}

		// No achievement is known until the player has signed in.
		public Achievement GetAchievement(string achievementID) => authenticated ? new Achievement { CurrentSteps = steps.GetValueOrDefault(achievementID) } : null;

		// One local player: rank 1 on a board where a score of theirs is kept.
		public void LoadScores(string leaderboardId, LeaderboardStart start, int rowCount, LeaderboardCollection collection, LeaderboardTimeSpan timeSpan, Action<LeaderboardScoreData> callback)
		{
			bool kept = scores.ContainsKey(leaderboardId);
			callback(new LeaderboardScoreData { Valid = kept, PlayerScore = new PlayerScore { rank = kept ? 1 : 0 } });
		}

		public void ShowAchievementsUI()
		{
			Debug.Log("Achievements: " + string.Join(", ", progress.Select(p => p.Key + " " + p.Value + "%").Concat(steps.Select(p => p.Key + " " + p.Value + " steps"))));
		}

		public void ShowLeaderboardUI() => Debug.Log("Leaderboards: " + string.Join(", ", scores.Select(p => p.Key + " " + p.Value)));

		public void ShowLeaderboardUI(string leaderboardId)
		{
			Debug.Log("Leaderboard " + leaderboardId + ": " + (scores.TryGetValue(leaderboardId, out long score) ? score.ToString() : "no score"));
		}
	}
}
