/*
 * Lets the player step through the screen's supported resolutions, saving each pick as a
 * width-x-height string. The pick is applied only when SaveAndSubmitResolution is called after a
 * change.
 */
using UnityEngine;
using TMPro;

public class CCResolutionSettings : MonoBehaviour
{
    public TextMeshPro resolutionLabel;
    private Resolution[] supportedResolutions;
    private Resolution selectedResolution;
    private bool changed;

    public static readonly char separator = 'x';

    void Start()
    {
        changed = false;
        supportedResolutions = Screen.resolutions;

        resolutionLabel.text = CCDataManager.LoadResolutionSettings();
        // If the saved text matches no supported resolution, Find returns a default Resolution and
        // the label keeps the saved text.
        selectedResolution = System.Array.Find(supportedResolutions, r => ResolutionString(r) == resolutionLabel.text);
    }

    public string ResolutionString(Resolution resolution) {
        return string.Format("{0}x{1}", resolution.width, resolution.height);
    }

    public void NextResolution()
    {
        // Matching by string ignores refresh rate, so the first entry of the same size is taken.
        // With no match, i stays 0 and the next pick is index 1. Example: with three entries and
        // index 2 selected, i becomes 3 and wraps to 0.
        int i = 0;
        for (int j = 0; j < supportedResolutions .Length; j++)
        {
            string resolutionString = ResolutionString(supportedResolutions[j]);
            string selectedResolutionString = ResolutionString(selectedResolution);

            if (resolutionString == selectedResolutionString)
            {
                i = j;
                break;
            }
        }

        i++;

        if(i >= supportedResolutions .Length) {
           i = 0;
        }

        selectedResolution = supportedResolutions[i];

        CCDataManager.SaveResolutionSettings (ResolutionString(selectedResolution));
        Refresh ();
        changed = true;
    }

    public void Refresh () {
        resolutionLabel.text = ResolutionString (selectedResolution);
    }

    public void SaveAndSubmitResolution() {

        if (changed)
        {
            // Keeps the current full-screen mode.
            Screen.SetResolution(selectedResolution.width, selectedResolution.height, Screen.fullScreen);
        }
    }
}
