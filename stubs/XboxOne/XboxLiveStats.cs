// Stand-in for the Xbox One platform's Xbox Live stats and achievements: keeps the stats set and
// the achievements unlocked, in memory, and answers from them; the view is only logged.
using System.Collections.Generic;
using UnityEngine;

public static class XboxLiveStats
{
	private static readonly Dictionary<string, int> stats = new Dictionary<string, int>();
	private static readonly HashSet<string> achievements = new HashSet<string>();

	public static void UnlockAchievement(string achievementId)
	{
		achievements.Add(achievementId);
	}

	public static void SetStat(string name, int value)
	{
		stats[name] = value;
	}

	/// 0 for a stat never set.
	public static int GetStat(string name)
	{
		int value;
		stats.TryGetValue(name, out value);
		return value;
	}

	public static void ShowAchievements()
	{
		Debug.Log("XboxLiveStats: achievements view");
	}
}
