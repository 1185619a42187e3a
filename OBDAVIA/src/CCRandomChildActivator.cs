/*
 * From the first frame on, repeatedly hides all direct children and shows one picked at random;
 * the interval is drawn once, between 1 and 3 seconds.
 */
using UnityEngine;

public class CCRandomChildActivator : MonoBehaviour {

	// Use this for initialization
	void Start () {
		InvokeRepeating("ShowRandom", 0, Random.Range(1.0f, 3.0f));
	}
	
	void ShowRandom()
	{
		foreach (Transform childTransform in transform)
		{
			childTransform.gameObject.SetActive(false);
		}
		// The int overload excludes its maximum, giving 0 to childCount-1.
		int id = Random.Range(0, transform.childCount);
		transform.GetChild(id).gameObject.SetActive(true);
	}
}
