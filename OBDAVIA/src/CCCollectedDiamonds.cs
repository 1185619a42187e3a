/*
 * Shows saved diamond progress on the label as current/max.
 */
using UnityEngine;
using TMPro;

public class CCCollectedDiamonds : MonoBehaviour 
{
	public TextMeshPro label;

	// Use this for initialization
	void Start () {
		int currentDiamonds = CCLevelManagerData.GetCollectedDiamondCount();
		int maxDiamonds = CCLevelManagerData.GetMaxDiamondCount();

		// Set only once in Start, so later progress won't refresh it.
		label.text = currentDiamonds + "/" + maxDiamonds;

	}
}
