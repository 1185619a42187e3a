using UnityEngine;

public class CCOpenWebView : MonoBehaviour {

	public string URL;

	// Use this for initialization
	void Start () {
		Application.OpenURL(URL);
	}
}
