using UnityEngine;
using TMPro;


public class CCSoundVolumeSettings : MonoBehaviour
{
    public TextMeshPro soundVolumeLabel;

    private float spetSize = 0.1f;

    void Start()
    {
        Refresh();
    }

    private void Refresh()
    {
        float volume = CCDataManager.LoadSoundVolumeSettings();
        SoundManager.SetVolumeSFX(volume);
        soundVolumeLabel.text = (volume * 100) + "%";
    }

    public void NextVolume()
    {
        float volume = CCDataManager.LoadSoundVolumeSettings();
        float newVolume = volume - spetSize;

        if(newVolume < 0) {
            newVolume = 1.0f;
        }

        CCDataManager.SaveSoundVolumeSettings(newVolume);
        Refresh();
    }
}
