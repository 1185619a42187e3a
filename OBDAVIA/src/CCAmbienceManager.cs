/*
 * Plays the map's ambience, a looping clip from the resources, on its own AudioSource; an empty
 * name stops it. Awake makes the latest one the Instance.
 */
using UnityEngine;

public class CCAmbienceManager : MonoBehaviour {
	private static CCAmbienceManager instance;
	private AudioSource audioSource;

	public static CCAmbienceManager Instance {
		get {
			return instance;
		}
	}

	void Awake() {
		instance = this;
		audioSource = GetComponent<AudioSource>();
		if (audioSource == null) {
			audioSource = gameObject.AddComponent<AudioSource>();
		}
		audioSource.loop = true;
	}

	public void SetAmbience(string ambience) {
		audioSource.Stop();
		if (string.IsNullOrEmpty(ambience)) {
			audioSource.clip = null;
			return;
		}
		AudioClip clip = Resources.Load<AudioClip>(ambience);
		if (clip == null) {
			Debug.LogWarning("Ambience not found: " + ambience);
			return;
		}
		audioSource.clip = clip;
		audioSource.Play();
	}
}
