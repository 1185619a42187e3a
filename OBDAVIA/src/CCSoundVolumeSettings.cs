/*
 * Steps the saved sound-effects volume down by 0.1 per press, wrapping back to full once it would
 * drop below zero, then applies it and shows it as a percentage.
 */
using UnityEngine;
using TMPro;


public class CCSoundVolumeSettings : MonoBehaviour
{
    public TextMeshPro soundVolumeLabel;

    private float stepSize = 0.1f;

    void Start()
    {
        Refresh();
    }

    private void Refresh()
    {
        float volume = CCDataManager.LoadSoundVolumeSettings();
        SoundManager.SetVolumeSFX(volume);
        soundVolumeLabel.text = (int)System.Math.Round(volume * 100) + "%";
    }

    public void NextVolume()
    {
        float volume = CCDataManager.LoadSoundVolumeSettings();
        float newVolume = (float)System.Math.Round(volume - stepSize, 1);

        // Zero is kept as a valid step: from 0.1 the next press gives 0, and only the press after
        // wraps to 1.0.
        if(newVolume < 0) {
            newVolume = 1.0f;
        }

        CCDataManager.SaveSoundVolumeSettings(newVolume);
        Refresh();
    }
}
