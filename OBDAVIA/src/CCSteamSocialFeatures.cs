/// <summary>
/// Supplies the Steam versions of achievements, leaderboard and cloud save, each created once with
/// the instance and returned by its getter.
/// </summary>
public class CCSteamSocialFeatures : CCSocialFeatures
{
    private CCAchievements achievements = new CCSteamAchievements();
    private CCLeaderboard leaderBoard = new CCSteamLeaderboard();
    private CCCloudSave cloudSave = new CCSteamCloudSave();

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
