/// <summary>
/// Supplies the Game Center versions of achievements, leaderboard and cloud save, each created once
/// with the instance and returned by its getter.
/// </summary>
public class CCIosSocialFeatures : CCSocialFeatures
{

    private CCAchievements achievements = new CCIosAchievements();
    private CCLeaderboard leaderBoard = new CCIosLeaderboard();
    private CCCloudSave cloudSave = new CCIosCloudSave();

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
