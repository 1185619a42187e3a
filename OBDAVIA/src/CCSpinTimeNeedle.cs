/*
 * Each whole unit of stats elapsed time turns this object 6 degrees around negative z, so sixty
 * units make one full turn.
 */
using UnityEngine;

public class CCSpinTimeNeedle : MonoBehaviour {
	private float saveElapsedTime = 0.0f;
	private float timeDelta = 0;

	void Update() {
		float elapsedTime = CCGameManager.GetInstance().GetStatsManager().GetTimeElapsed();
		float delta = elapsedTime - saveElapsedTime;

		saveElapsedTime = elapsedTime;
		timeDelta += delta;

		if(timeDelta > 1) {
			// Subtracting 1 instead of resetting keeps the fractional remainder for the next tick.
			timeDelta -= 1;
			Transform needle = gameObject.transform;
			Vector3 euler = needle.rotation.eulerAngles; 
			euler.z -= 6;
			needle.rotation = Quaternion.Euler(euler);
		}
	}
}
