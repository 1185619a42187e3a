/*
 * Pooled object around an AudioSource: after the base start it turns off destroyOnLeaveCamera,
 * each spawn applies the stored sound volume, and each despawn clears the clip.
 */
using UnityEngine;

public class CCAudioSource : CCObject
{
    public override void CCStart()
    {
        base.CCStart();
        destroyOnLeaveCamera = false;
    }

    public override void OnSpawn()
    {
        GetComponent<AudioSource>().volume = CCDataManager.LoadSoundVolumeSettings();
    }

    public override void OnDespawn()
    {
        GetComponent<AudioSource>().clip = null;
    }

    public AudioSource GetAudioSource()
    {
        return gameObject.GetComponent<AudioSource>();
    }
}
