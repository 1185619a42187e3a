/*
 * On mobile, hides the full-screen and resolution items and then re-lays the grid so the remaining
 * items close the gap.
 */
using UnityEngine;


public class CCSettingsGrid : MonoBehaviour
{
    public UIGrid settingsItemsGrid;
    public GameObject fullScreenSettingsItem;
    public GameObject resolutionSettingsItem;

    void Start()
    {
        if(Application.isMobilePlatform)
        {
            fullScreenSettingsItem.SetActive(false);
            resolutionSettingsItem.SetActive(false);
        }

        settingsItemsGrid.Reposition();
    }
}
