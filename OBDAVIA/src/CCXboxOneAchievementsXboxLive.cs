/*
 * Xbox Live achievements and stats, named as on Steam: visits, bosses and two-player story unlock
 * an achievement; the episode counts set a stat, kills, coins and deaths add to one.
 */
public partial class CCXboxOneAchievements
{
	/// <summary>
	/// Each visit, boss and two-player method takes no value and passes one fixed achievement id to
	/// XboxLiveStats.UnlockAchievement, so calling one again sends the same id again.
	/// </summary>
	public void VisitStoneAge()
	{
		XboxLiveStats.UnlockAchievement("STONEAGE_VISIT");
	}

	public void VisitPirates()
	{
		XboxLiveStats.UnlockAchievement("PIRATES_VISIT");
	}

	public void VisitFuture()
	{
		XboxLiveStats.UnlockAchievement("FUTURE_VISIT");
	}

	/// <summary>
	/// The completion, star and diamond methods overwrite their stat with amount and do not add to
	/// it, so the caller passes the running total: CompleteStoneAge(3) and then CompleteStoneAge(2)
	/// leaves the stat at 2.
	/// </summary>
	public void CompleteStoneAge(int amount)
	{
		XboxLiveStats.SetStat("stat_stoneage_complete", amount);
	}

	public void CompletePirates(int amount)
	{
		XboxLiveStats.SetStat("stat_pirate_complete", amount);
	}

	public void CompleteFuture(int amount)
	{
		XboxLiveStats.SetStat("stat_future_complete", amount);
	}

	public void CollectStarsStoneAge(int amount)
	{
		XboxLiveStats.SetStat("stat_stoneage_stars", amount);
	}

	public void CollectStarsPirates(int amount)
	{
		XboxLiveStats.SetStat("stat_pirate_stars", amount);
	}

	public void CollectStarsFuture(int amount)
	{
		XboxLiveStats.SetStat("stat_future_stars", amount);
	}

	public void CollectDiamondsStoneAge(int amount)
	{
		XboxLiveStats.SetStat("stat_stoneage_diamonds", amount);
	}

	public void CollectDiamondsPirates(int amount)
	{
		XboxLiveStats.SetStat("stat_pirate_diamonds", amount);
	}

	public void CollectDiamondsFuture(int amount)
	{
		XboxLiveStats.SetStat("stat_future_diamonds", amount);
	}

	/// <summary>
	/// The all-stars and all-diamonds stats are written on their own; nothing here sums the
	/// per-episode stats into them, so the caller supplies the total.
	/// </summary>
	public void CollectAllStars(int amount)
	{
		XboxLiveStats.SetStat("stat_all_stars", amount);
	}

	public void CollectAllDiamonds(int amount)
	{
		XboxLiveStats.SetStat("stat_all_diamonds", amount);
	}

	/// <summary>
	/// Boss ids are numbered within each episode: six for the stone age, three each for pirates and
	/// future.
	/// </summary>
	public void BossBattle1StoneAge()
	{
		XboxLiveStats.UnlockAchievement("STONEAGE_BOSS_1");
	}

	public void BossBattle2StoneAge()
	{
		XboxLiveStats.UnlockAchievement("STONEAGE_BOSS_2");
	}

	public void BossBattle3StoneAge()
	{
		XboxLiveStats.UnlockAchievement("STONEAGE_BOSS_3");
	}

	public void BossBattle4StoneAge()
	{
		XboxLiveStats.UnlockAchievement("STONEAGE_BOSS_4");
	}

	public void BossBattle5StoneAge()
	{
		XboxLiveStats.UnlockAchievement("STONEAGE_BOSS_5");
	}

	public void BossBattle6StoneAge()
	{
		XboxLiveStats.UnlockAchievement("STONEAGE_BOSS_6");
	}

	public void BossBattle1Pirates()
	{
		XboxLiveStats.UnlockAchievement("PIRATES_BOSS_1");
	}

	public void BossBattle2Pirates()
	{
		XboxLiveStats.UnlockAchievement("PIRATES_BOSS_2");
	}

	public void BossBattle3Pirates()
	{
		XboxLiveStats.UnlockAchievement("PIRATES_BOSS_3");
	}

	public void BossBattle1Future()
	{
		XboxLiveStats.UnlockAchievement("FUTURE_BOSS_1");
	}

	public void BossBattle2Future()
	{
		XboxLiveStats.UnlockAchievement("FUTURE_BOSS_2");
	}

	public void BossBattle3Future()
	{
		XboxLiveStats.UnlockAchievement("FUTURE_BOSS_3");
	}

	/// <summary>
	/// Adds to the stored value by reading the stat, adding amount and writing the sum back: a stat
	/// of 10 and KillEnemys(3) gives 13, so a call passes only the kills since the last call.
	/// </summary>
	public void KillEnemys(int amount)
	{
		XboxLiveStats.SetStat("stat_kills", XboxLiveStats.GetStat("stat_kills") + amount);
	}

	/// <summary>
	/// Adds to the stored value in the same way as KillEnemys: the stat is read, amount is added
	/// and the sum is written back.
	/// </summary>
	public void CollectCoins(int amount)
	{
		XboxLiveStats.SetStat("stat_coins", XboxLiveStats.GetStat("stat_coins") + amount);
	}

	/// <summary>
	/// Adds to the stored value in the same way as KillEnemys, so amount is the number of new
	/// deaths.
	/// </summary>
	public void DieSeveralTimes(int amount)
	{
		XboxLiveStats.SetStat("stat_deaths", XboxLiveStats.GetStat("stat_deaths") + amount);
	}

	public void PlayStoryWith2Players()
	{
		XboxLiveStats.UnlockAchievement("STORY_WITH_2_PLAYERS");
	}

	/// <summary>
	/// Only opens the platform's achievements view and changes no stat.
	/// </summary>
	public void OpenAchievementsUi()
	{
		XboxLiveStats.ShowAchievements();
	}
}
