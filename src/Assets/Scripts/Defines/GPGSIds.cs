// Google Play Games resource ids (placeholders until the game is set up in the Play console)
public static class GPGSIds
{
	/// <summary>
	/// Leaderboard ids. Because they are const, each value is compiled into whatever code reads it,
	/// so changing one means rebuilding that code too.
	/// </summary>
	public const string leaderboard_endless_mode = "YOUR_ENDLESS_LEADERBOARD_ID";
	public const string leaderboard_survivor_mode = "YOUR_SURVIVOR_LEADERBOARD_ID";
	public const string leaderboard_score = "YOUR_SCORE_LEADERBOARD_ID";
	public const string leaderboard_time_attack_score = "YOUR_TIME_ATTACK_LEADERBOARD_ID";
	/// <summary>
	/// Achievement ids, plain strings like those above. Nothing here links an id to a level or a
	/// count, so that meaning rests on the name alone.
	/// </summary>
	public const string achievement_basic_tutorial_complete = "YOUR_BASIC_TUTORIAL_COMPLETE_ACHIEVEMENT_ID";
	public const string achievement_find_friendly_ball = "YOUR_FIND_FRIENDLY_BALL_ACHIEVEMENT_ID";
	public const string achievement_died_20_times = "YOUR_DIED_20_TIMES_ACHIEVEMENT_ID";
	public const string achievement_half_way_there = "YOUR_HALF_WAY_THERE_ACHIEVEMENT_ID";
	public const string achievement_level_all_complete = "YOUR_LEVEL_ALL_COMPLETE_ACHIEVEMENT_ID";
	public const string achievement_stars = "YOUR_STARS_ACHIEVEMENT_ID";
	public const string achievement_hero = "YOUR_HERO_ACHIEVEMENT_ID";
}
