/*
 * On desktop, the first run sets full screen at the last listed resolution and saves it; later
 * runs only restore the saved full-screen flag.
 */
using UnityEngine;

public class CCScreenSetup : MonoBehaviour {

    // Use this for initialization
    public void Start() {
        if (!Application.isMobilePlatform)
            InitScreenSettings();
    }

    private void InitScreenSettings()
    {
        if (CCDataManager.LoadResolutionSettings() == null && !Application.isConsolePlatform)
        {
            Resolution resolution = Screen.resolutions[Screen.resolutions.Length - 1];
            Screen.SetResolution(resolution.width, resolution.height, true);
            // A 1920 by 1080 mode is stored as "1920x1080".
            string resolutionSettingsString = string.Format("{0}x{1}", resolution.width, resolution.height);
            CCDataManager.SaveFullScreenSettings(true);
            CCDataManager.SaveResolutionSettings(resolutionSettingsString);
        }
        else
        {
            Screen.fullScreen = CCDataManager.LoadFullScreenSettings();
        }
    }

}
