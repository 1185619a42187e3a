// Stand-in for the SoundManager plug-in: nothing is heard; it records the volumes set, the effects played and the
// music connection playing, so that a job's result can be read from it.
using System.Collections.Generic;
using UnityEngine;

public class SoundManager : MonoBehaviour
{
	// Stand-in's own records.
	public static float musicVolume = 1f;
	public static float sfxVolume = 1f;
	public static readonly List<string> playedSFX = new List<string>();
	public static string playingConnection;
	public static int stopSFXCount;

	public static void PlaySFX(string clipName)
	{
		playedSFX.Add(clipName);
	}

	public static void PlaySFX(AudioClip clip)
	{
		playedSFX.Add(clip != null ? clip.name : null);
	}

	public static void PlayConnection(string levelName, bool immediately, int index)
	{
		playingConnection = levelName;
	}

	public static void SetVolumeMusic(float volume)
	{
		musicVolume = volume;
	}

	public static void SetVolumeSFX(float volume)
	{
		sfxVolume = volume;
	}

	public static void Stop()
	{
		playingConnection = null;
	}

	public static void StopSFX()
	{
		stopSFXCount++;
	}
}
