/*
 * Shows the saved full-screen preference as a check sprite, and on toggle flips both the live
 * screen mode and that stored preference.
 */
using UnityEngine;


public class CCFullScreenSettings : MonoBehaviour
{
    public UISprite toggle;

    void Start()
    {
        Refresh();
    }

    public void Refresh()
    {
        if (CCDataManager.LoadFullScreenSettings())
        {
            toggle.spriteName = "btn_check_on";
        }
        else
        {
            toggle.spriteName = "btn_check_off";
        }
    }

    public void Toggle()
    {
        // The inverse of the current mode is saved before the flip, because Refresh reads the
        // stored preference rather than Screen.fullScreen.
        CCDataManager.SaveFullScreenSettings(!Screen.fullScreen);
        Screen.fullScreen = !Screen.fullScreen;

        Refresh();
    }
}
