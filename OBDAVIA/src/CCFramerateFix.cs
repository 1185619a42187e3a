/*
 * Asks Unity to target 60 frames per second when this starts.
 */
using UnityEngine;

public class CCFramerateFix : MonoBehaviour {

	void Start () {
		Application.targetFrameRate = 60;
	}
}
