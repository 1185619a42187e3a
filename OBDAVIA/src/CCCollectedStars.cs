/*
 * Shows earned missions against the maximum as current/max, set once at Start.
 */
using UnityEngine;
using TMPro;

public class CCCollectedStars : MonoBehaviour {
	public TextMeshPro label;

	void Start()
	{
		int currentStars = CCLevelManagerData.GetMissions();
		int maxStars = CCLevelManagerData.GetMaxMissions();

		label.text = currentStars + "/" + maxStars;

	}
}
