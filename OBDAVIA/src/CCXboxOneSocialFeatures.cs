/// <summary>
/// Supplies the Xbox One versions of achievements, leaderboard and cloud save, each created once
/// with the instance and returned by its getter.
/// </summary>
public class CCXboxOneSocialFeatures : CCSocialFeatures
{
    private CCAchievements achievements = new CCXboxOneAchievements();
    private CCLeaderboard leaderBoard = new CCXboxOneLeaderboard();
    private CCCloudSave cloudSave = new CCXboxOneCloudSave();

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
