// Stand-in for the iOS native plug-in's GameCenterManager (Game Center): keeps the achievement
// progress and leaderboard scores it is given, in memory, and answers from them; every board the
// game names exists; the views are only logged.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class GameCenterManager
{
	public static event Action<ISN_Result> OnScoreSubmitted;

	private static readonly Dictionary<string, float> achievements = new Dictionary<string, float>();
	private static readonly Dictionary<string, GK_Leaderboard> leaderboards = new Dictionary<string, GK_Leaderboard>();

	/// The signed-in player.
	public static GK_Player Player { get; } = new GK_Player("local", "Player");

	/// Progress in percent (0-100); it never goes back.
	public static void SubmitAchievement(float percent, string achievementId)
	{
		float current;
		achievements.TryGetValue(achievementId, out current);
		achievements[achievementId] = Math.Min(100f, Math.Max(current, percent));
	}

	public static void ShowAchievements()
	{
		Debug.Log("GameCenterManager: achievements view");
	}

	public static GK_Leaderboard GetLeaderboard(string id)
	{
		GK_Leaderboard leaderboard;
		if (!leaderboards.TryGetValue(id, out leaderboard))
		{
			leaderboard = new GK_Leaderboard(id);
			leaderboards[id] = leaderboard;
		}
		return leaderboard;
	}

	/// The player's score on the board becomes this one.
	public static void ReportScore(long score, string leaderboardId)
	{
		GetLeaderboard(leaderboardId).SetScore(Player, score);
		if (OnScoreSubmitted != null)
		{
			OnScoreSubmitted(new ISN_Result(true));
		}
	}

	public static void ShowLeaderboards()
	{
		Debug.Log("GameCenterManager: leaderboards view");
	}
}
