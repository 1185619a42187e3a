/*
 * Game Center achievements: submits STONEAGE_VISIT with a progress value of 100 and opens the
 * achievements screen.
 */
using UnityEngine;

public partial class CCIosAchievements : CCAchievements
{
    public void VisitStoneAge()
    {
        Debug.Log("CCIosAchievements:VisitStoneAge");
        GameCenterManager.SubmitAchievement(100.0f, "STONEAGE_VISIT");
    }

    public void OpenAchievementsUi()
    {
        GameCenterManager.ShowAchievements();
    }
}
