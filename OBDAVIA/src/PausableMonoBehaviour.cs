/*
 * Runs PausedUpdate each frame unless Pause was called, and offers OnPause and OnResume hooks for
 * subclasses to react to the change.
 */
using UnityEngine;

public class PausableMonoBehaviour : MonoBehaviour {

	bool paused = false;

	public void Pause () {
		paused = true;
		OnPause ();
	}

	public void Resume () {
		paused = false;
		OnResume ();
	}

	void Update () {
		if(!paused) {
			PausedUpdate ();
		}
	}

	public virtual void PausedUpdate () {}

	public virtual void OnPause () {}
	public virtual void OnResume () {}
}
