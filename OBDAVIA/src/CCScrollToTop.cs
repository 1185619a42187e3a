using UnityEngine;

public class CCScrollToTop : MonoBehaviour {

	// Use this for initialization
	void Start () {
	    #if UNITY_TIZEN
            Debug.Log("Reset scroll position");
            DeviceUtility.ResetScrollPosition("LogoCamvas");
        #endif
	}
}
