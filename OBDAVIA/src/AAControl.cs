/*
 * Turns on the Antialiasing image effect on this object only when running on a console platform;
 * otherwise leaves it untouched.
 */
using UnityEngine;
using UnityEngine.Assertions;
using UnityStandardAssets.ImageEffects;

public class AAControl : MonoBehaviour {

	// Use this for initialization
	void Start () {
	    if(Application.isConsolePlatform) {
	        gameObject.GetComponent<Antialiasing>().enabled = true;
	    }
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
