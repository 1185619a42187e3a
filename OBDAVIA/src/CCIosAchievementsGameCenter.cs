/*
 * The rest of the Game Center achievements, named as on Steam. Game Center keeps no stats, so the
 * totals Steam keeps as stats go to Game Center boards of the same names: the episode counts
 * replace the score, kills, coins and deaths add to it.
 */
public partial class CCIosAchievements
{
	/// <summary>
	/// Achievements are submitted at 100 percent, so one call reaches each one and no partial
	/// progress is reported.
	/// </summary>
	public void VisitPirates()
	{
		GameCenterManager.SubmitAchievement(100.0f, "PIRATES_VISIT");
	}

	public void VisitFuture()
	{
		GameCenterManager.SubmitAchievement(100.0f, "FUTURE_VISIT");
	}

	/// <summary>
	/// The completion count goes in as the score of the named board, so the caller passes the whole
	/// count. The board's lowercase name differs from the achievement identifiers.
	/// </summary>
	public void CompleteStoneAge(int amount)
	{
		GameCenterManager.ReportScore(amount, "stat_stoneage_complete");
	}

	public void CompletePirates(int amount)
	{
		GameCenterManager.ReportScore(amount, "stat_pirate_complete");
	}

	public void CompleteFuture(int amount)
	{
		GameCenterManager.ReportScore(amount, "stat_future_complete");
	}

	/// <summary>
	/// Star and diamond totals per episode use the same board pattern as the completions.
	/// </summary>
	public void CollectStarsStoneAge(int amount)
	{
		GameCenterManager.ReportScore(amount, "stat_stoneage_stars");
	}

	public void CollectStarsPirates(int amount)
	{
		GameCenterManager.ReportScore(amount, "stat_pirate_stars");
	}

	public void CollectStarsFuture(int amount)
	{
		GameCenterManager.ReportScore(amount, "stat_future_stars");
	}

	public void CollectDiamondsStoneAge(int amount)
	{
		GameCenterManager.ReportScore(amount, "stat_stoneage_diamonds");
	}

	public void CollectDiamondsPirates(int amount)
	{
		GameCenterManager.ReportScore(amount, "stat_pirate_diamonds");
	}

	public void CollectDiamondsFuture(int amount)
	{
		GameCenterManager.ReportScore(amount, "stat_future_diamonds");
	}

	public void CollectAllStars(int amount)
	{
		// The totals over all episodes go to their own boards in the same way.
		GameCenterManager.ReportScore(amount, "stat_all_stars");
	}

	public void CollectAllDiamonds(int amount)
	{
		GameCenterManager.ReportScore(amount, "stat_all_diamonds");
	}

	/// <summary>
	/// Bosses are single-step achievements, submitted complete like the visits.
	/// </summary>
	public void BossBattle1StoneAge()
	{
		GameCenterManager.SubmitAchievement(100.0f, "STONEAGE_BOSS_1");
	}

	public void BossBattle2StoneAge()
	{
		GameCenterManager.SubmitAchievement(100.0f, "STONEAGE_BOSS_2");
	}

	public void BossBattle3StoneAge()
	{
		GameCenterManager.SubmitAchievement(100.0f, "STONEAGE_BOSS_3");
	}

	public void BossBattle4StoneAge()
	{
		GameCenterManager.SubmitAchievement(100.0f, "STONEAGE_BOSS_4");
	}

	public void BossBattle5StoneAge()
	{
		GameCenterManager.SubmitAchievement(100.0f, "STONEAGE_BOSS_5");
	}

	public void BossBattle6StoneAge()
	{
		GameCenterManager.SubmitAchievement(100.0f, "STONEAGE_BOSS_6");
	}

	public void BossBattle1Pirates()
	{
		GameCenterManager.SubmitAchievement(100.0f, "PIRATES_BOSS_1");
	}

	public void BossBattle2Pirates()
	{
		GameCenterManager.SubmitAchievement(100.0f, "PIRATES_BOSS_2");
	}

	public void BossBattle3Pirates()
	{
		GameCenterManager.SubmitAchievement(100.0f, "PIRATES_BOSS_3");
	}

	public void BossBattle1Future()
	{
		GameCenterManager.SubmitAchievement(100.0f, "FUTURE_BOSS_1");
	}

	public void BossBattle2Future()
	{
		GameCenterManager.SubmitAchievement(100.0f, "FUTURE_BOSS_2");
	}

	public void BossBattle3Future()
	{
		GameCenterManager.SubmitAchievement(100.0f, "FUTURE_BOSS_3");
	}

	/// <summary>
	/// Kills, coins and deaths add to a board score through AddToStat rather than replacing it.
	/// </summary>
	public void KillEnemys(int amount)
	{
		AddToStat("stat_kills", amount);
	}

	public void CollectCoins(int amount)
	{
		AddToStat("stat_coins", amount);
	}

	public void DieSeveralTimes(int amount)
	{
		AddToStat("stat_deaths", amount);
	}

	/// <summary>
	/// The two-player story is an ordinary achievement submitted complete.
	/// </summary>
	public void PlayStoryWith2Players()
	{
		GameCenterManager.SubmitAchievement(100.0f, "STORY_WITH_2_PLAYERS");
	}

	/// <summary>
	/// This reads the player's current score on the board and reports that score plus the amount.
	/// For example, a score of 40 with 5 coins reports 45.
	/// </summary>
	private void AddToStat(string stat, int amount)
	{
		GK_Score current = GameCenterManager.GetLeaderboard(stat).GetCurrentPlayerScore();
		// A player with no score yet starts from 0, so a first report of 3 deaths records 3.
		GameCenterManager.ReportScore((current != null ? current.LongScore : 0) + amount, stat);
	}
}
