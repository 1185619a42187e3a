/*
 * The Google Play backend: leaderboards, achievements and cloud save through the Android plug-in.
 */
public class CCGooglePlaySocialFeatures : CCSocialFeatures
{
	private CCAchievements achievements = new CCGooglePlayAchievements();
	private CCLeaderboard leaderBoard = new CCGooglePlayLeaderBoard();
	private CCCloudSave cloudSave = new CCGooglePlayCloudSave();

	public CCLeaderboard getLeaderBoard()
	{
		return leaderBoard;
	}

	public CCAchievements getAchievements()
	{
		return achievements;
	}

	public CCCloudSave getCloudSave()
	{
		return cloudSave;
	}
}
