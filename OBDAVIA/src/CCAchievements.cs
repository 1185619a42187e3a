/*
 * The platform's achievements: visits and bosses unlock one, the amounts set or add to a stat.
 */
public interface CCAchievements {
	/// <summary>
	/// Visits, boss battles and the two-player story take no amount, because each of them only
	/// unlocks an achievement.
	/// </summary>
	void VisitStoneAge();
	void VisitPirates();
	void VisitFuture();
	/// <summary>
	/// The amount is a running total, and the implementations here set it rather than add to it, so
	/// the caller passes the whole count each time.
	/// </summary>
	void CompleteStoneAge(int amount);
	void CompletePirates(int amount);
	void CompleteFuture(int amount);
	void CollectStarsStoneAge(int amount);
	void CollectStarsPirates(int amount);
	void CollectStarsFuture(int amount);
	void CollectDiamondsStoneAge(int amount);
	void CollectDiamondsPirates(int amount);
	void CollectDiamondsFuture(int amount);
	void CollectAllStars(int amount);
	void CollectAllDiamonds(int amount);
	void BossBattle1StoneAge();
	void BossBattle2StoneAge();
	void BossBattle3StoneAge();
	void BossBattle4StoneAge();
	void BossBattle5StoneAge();
	void BossBattle6StoneAge();
	void BossBattle1Pirates();
	void BossBattle2Pirates();
	void BossBattle3Pirates();
	void BossBattle1Future();
	void BossBattle2Future();
	void BossBattle3Future();
	/// <summary>
	/// These three take an increase, not a total: the implementations here add it to what is
	/// already recorded.
	/// </summary>
	void KillEnemys(int amount);
	void CollectCoins(int amount);
	void DieSeveralTimes(int amount);
	void PlayStoryWith2Players();
	void OpenAchievementsUi();
}
