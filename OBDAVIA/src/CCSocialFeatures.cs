/*
 * One platform's leaderboards, achievements and cloud save, as SocialManager hands them out.
 */
public interface CCSocialFeatures {
	CCLeaderboard getLeaderBoard();
	CCAchievements getAchievements();
	CCCloudSave getCloudSave();
}
