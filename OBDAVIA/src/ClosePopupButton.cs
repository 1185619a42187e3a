/*
 * Closes a popup by hiding it and each listed window content, then shows the buttons panel again,
 * reversing what PopupButton shows.
 */
using UnityEngine;

public class ClosePopupButton : MonoBehaviour {

    public GameObject popup;
    public GameObject[] windowContents;
    public GameObject buttonsPanel;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}

    public void OnButtonPress()
    {
        popup.SetActive(false);
        foreach (var windowContent in windowContents){
            windowContent.SetActive(false);
        }
        buttonsPanel.SetActive(true);
        keyNavigationWorkaround();
    }

    private static void keyNavigationWorkaround() {
    }
}
