/*
 * Plays a sound clip loaded from Resources by the map's sound path. It can start on setup, after a
 * game-time delay, or from a trigger. CCUpdate reads elapsed game time from CCStatsManager to
 * start at startDelay and stop at playTime. It also restarts the clip whenever it has ended while
 * looping. Play and Stop share the playing flag, and Trigger switches between them.
 */
using UnityEngine;

public class CCSoundEffect : CCObject {
	[CCMapProperty(true)] public string sound;
	[CCMapProperty(true)] public bool autoPlay = false;
	[CCMapProperty(true)] public bool looping = false;
	[CCMapProperty(true)] public float delay = 0;
    [CCMapProperty(true)] public float fadeOut = 0f;
	[CCMapProperty(true)] public bool stopBackgroundMusic = false;
	[CCMapProperty(true)] public float startDelay = 0f;
	[CCMapProperty(true)] public float playTime = 0f;
    [CCMapProperty(true)] public bool twoDSound = false;

	private bool playing = false;

	AudioClip audioClip;
    CCAudioSource audioSource;

    public override void SetupCompleted () {
		base.SetupCompleted ();
		audioClip = Resources.Load<AudioClip>(sound);
		playing = false;
		
		if (autoPlay) {
			Play ();
		}
	}

	public override void CCUpdate () {
		base.CCUpdate ();
        

		// Play zeroes startDelay, so this delayed start fires once.
		if(startDelay > 0 && CCStatsManager.Instance.GetTimeElapsed() >= startDelay && !playing) {
			Play();
		}
		// Once the source returned by Play3dAudio has finished, a new one is started, so each loop
		// is a fresh playback.
		if (playing && looping && audioSource != null && ! audioSource.GetAudioSource().isPlaying) {
			audioSource = Play3dAudio (audioClip, twoDSound);
		}
		if(playTime > 0 && CCStatsManager.Instance.GetTimeElapsed() >= playTime) {
			Stop();	
		}
	}

	public void Play() {
		Debug.Log("Play sound " + sound);
		if(!playing) {
			playing = true;
			startDelay = 0f;
			
			if (delay > 0) {
				Invoke ("PlayDelayed", delay);
			} else {
				audioSource = Play3dAudio (audioClip, twoDSound);
			}

			if (stopBackgroundMusic) {
                gameManager.StopMusic();
			}
		}
	}

	void PlayDelayed() {
		audioSource = Play3dAudio (audioClip, twoDSound);
	}

	public void Stop() {
		Debug.Log("Stop sound " + sound);
		playing = false;
		playTime = 0f;

        if(audioSource != null)
        {
            InvokeRepeating("FadeMusicOut", 0.25f, 0.25f);
        }
    }

    /// <summary>
    /// Runs every 0.25 s and lowers volume by 0.1 per step until it reaches fadeOut, then stops the
    /// source and cancels itself; going from volume 1 to fadeOut 0 takes about ten steps, roughly
    /// 2.5 s.
    /// </summary>
    void FadeMusicOut()
    { 
        if (audioSource.GetAudioSource().volume > fadeOut)
        {
            audioSource.GetAudioSource().volume -= 0.1f;
            if(audioSource.GetAudioSource().volume <= fadeOut)
            {
                audioSource.GetAudioSource().Stop();
                CancelInvoke("FadeMusicOut");
            }
        }
    } 

	public override void Trigger () {
		base.Trigger ();
		if (!playing) {
			Play();
		} else {
			Stop();
		}
	}
}
