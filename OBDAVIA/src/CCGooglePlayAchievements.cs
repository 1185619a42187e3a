/*
 * Achievements on Google Play, named as on Steam: visits, bosses and two-player story unlock one;
 * the totals Steam keeps as stats set an incremental achievement's steps (the episode counts) or
 * add to them (kills, coins, deaths).
 */
public class CCGooglePlayAchievements : CCAchievements
{
	/// <summary>
	/// Each visit and boss method unlocks one achievement by its upper-case identifier and passes
	/// nothing else.
	/// </summary>
	public void VisitStoneAge()
	{
		GooglePlayManager.Instance.UnlockAchievement("STONEAGE_VISIT");
	}

	public void VisitPirates()
	{
		GooglePlayManager.Instance.UnlockAchievement("PIRATES_VISIT");
	}

	public void VisitFuture()
	{
		GooglePlayManager.Instance.UnlockAchievement("FUTURE_VISIT");
	}

	public void CompleteStoneAge(int amount)
	{
		// This sets the steps to the amount passed in, so the caller hands over the whole count
		// and not the difference. For example, a count of 7 gives 7 steps whether the previous
		// count was 6 or 7.
		GooglePlayManager.Instance.SetAchievementSteps("STONEAGE_COMPLETE", amount);
	}

	public void CompletePirates(int amount)
	{
		GooglePlayManager.Instance.SetAchievementSteps("PIRATES_COMPLETE", amount);
	}

	public void CompleteFuture(int amount)
	{
		GooglePlayManager.Instance.SetAchievementSteps("FUTURE_COMPLETE", amount);
	}

	public void CollectStarsStoneAge(int amount)
	{
		// Stars go as a total per episode, like completions, and the identifier pairs the episode
		// with what is counted.
		GooglePlayManager.Instance.SetAchievementSteps("STONEAGE_STARS", amount);
	}

	public void CollectStarsPirates(int amount)
	{
		GooglePlayManager.Instance.SetAchievementSteps("PIRATES_STARS", amount);
	}

	public void CollectStarsFuture(int amount)
	{
		GooglePlayManager.Instance.SetAchievementSteps("FUTURE_STARS", amount);
	}

	public void CollectDiamondsStoneAge(int amount)
	{
		GooglePlayManager.Instance.SetAchievementSteps("STONEAGE_DIAMONDS", amount);
	}

	public void CollectDiamondsPirates(int amount)
	{
		GooglePlayManager.Instance.SetAchievementSteps("PIRATES_DIAMONDS", amount);
	}

	public void CollectDiamondsFuture(int amount)
	{
		GooglePlayManager.Instance.SetAchievementSteps("FUTURE_DIAMONDS", amount);
	}

	public void CollectAllStars(int amount)
	{
		// The totals over all episodes have their own incremental achievements, set the same way
		// as the per-episode ones.
		GooglePlayManager.Instance.SetAchievementSteps("ALL_STARS", amount);
	}

	public void CollectAllDiamonds(int amount)
	{
		GooglePlayManager.Instance.SetAchievementSteps("ALL_DIAMONDS", amount);
	}

	/// <summary>
	/// The stone age has six boss battles and the other two episodes three each, and each maps to
	/// one unlock.
	/// </summary>
	public void BossBattle1StoneAge()
	{
		GooglePlayManager.Instance.UnlockAchievement("STONEAGE_BOSS_1");
	}

	public void BossBattle2StoneAge()
	{
		GooglePlayManager.Instance.UnlockAchievement("STONEAGE_BOSS_2");
	}

	public void BossBattle3StoneAge()
	{
		GooglePlayManager.Instance.UnlockAchievement("STONEAGE_BOSS_3");
	}

	public void BossBattle4StoneAge()
	{
		GooglePlayManager.Instance.UnlockAchievement("STONEAGE_BOSS_4");
	}

	public void BossBattle5StoneAge()
	{
		GooglePlayManager.Instance.UnlockAchievement("STONEAGE_BOSS_5");
	}

	public void BossBattle6StoneAge()
	{
		GooglePlayManager.Instance.UnlockAchievement("STONEAGE_BOSS_6");
	}

	public void BossBattle1Pirates()
	{
		GooglePlayManager.Instance.UnlockAchievement("PIRATES_BOSS_1");
	}

	public void BossBattle2Pirates()
	{
		GooglePlayManager.Instance.UnlockAchievement("PIRATES_BOSS_2");
	}

	public void BossBattle3Pirates()
	{
		GooglePlayManager.Instance.UnlockAchievement("PIRATES_BOSS_3");
	}

	public void BossBattle1Future()
	{
		GooglePlayManager.Instance.UnlockAchievement("FUTURE_BOSS_1");
	}

	public void BossBattle2Future()
	{
		GooglePlayManager.Instance.UnlockAchievement("FUTURE_BOSS_2");
	}

	public void BossBattle3Future()
	{
		GooglePlayManager.Instance.UnlockAchievement("FUTURE_BOSS_3");
	}

	/// <summary>
	/// Unlike the totals above, kills are added. The amount is how many were gained since the last
	/// report, so passing a running total would count earlier kills again.
	/// </summary>
	public void KillEnemys(int amount)
	{
		GooglePlayManager.Instance.IncrementAchievement("KILLS", amount);
	}

	/// <summary>
	/// Coins are added the same way as kills.
	/// </summary>
	public void CollectCoins(int amount)
	{
		GooglePlayManager.Instance.IncrementAchievement("COINS", amount);
	}

	/// <summary>
	/// Deaths are added the same way as kills.
	/// </summary>
	public void DieSeveralTimes(int amount)
	{
		GooglePlayManager.Instance.IncrementAchievement("DEATHS", amount);
	}

	public void PlayStoryWith2Players()
	{
		GooglePlayManager.Instance.UnlockAchievement("STORY_WITH_2_PLAYERS");
	}

	/// <summary>
	/// This shows the platform's achievements screen and changes no achievement.
	/// </summary>
	public void OpenAchievementsUi()
	{
		GooglePlayManager.Instance.ShowAchievementsUI();
	}
}
