/*
 * Applies the stored music volume and shows it as a percentage. Each press lowers it by a tenth,
 * wrapping from zero back to full.
 */
using UnityEngine;
using TMPro;


public class CCMusicVolumeSettings : MonoBehaviour
{
    public TextMeshPro musicVolumeLabel;

    private float stepSize = 0.1f;

    void Start()
    {
        Refresh();
    }

    private void Refresh()
    {
        float volume = CCDataManager.LoadMusicVolumeSettings();
        SoundManager.SetVolumeMusic(volume);
        musicVolumeLabel.text = (int)System.Math.Round(volume * 100) + "%";
    }

    public void NextVolume()
    {
        float volume = CCDataManager.LoadMusicVolumeSettings();
        // Rounding to one decimal keeps float drift out, so 0.3 - 0.1 stays 0.2. At 0.0 the result
        // is -0.1, which wraps to 1.0.
        float newVolume = (float)System.Math.Round(volume - stepSize, 1);

        if(newVolume < 0) {
            newVolume = 1.0f;
        }

        CCDataManager.SaveMusicVolumeSettings(newVolume);
        Refresh();
    }
}
