/*
 * Keeps a local on/off flag, starting off, and shows it by swapping the button's normal sprite
 * between "btn_on" and "btn_off". A press flips the flag, while SwitchToOn and SwitchToOff set it
 * directly. The flag is not stored anywhere.
 */
using UnityEngine;

public class ToggleButton : MonoBehaviour {

    private bool toggleOn = false;
	
	// Use this for initialization
	void Start () {
        refreshButtonSprite();
	}
	
	// Update is called once per frame
	void Update () {
	
	}


    public void OnButtonPress()
    {
        toggleActivated();
        refreshButtonSprite();
    }

    public void SwitchToOn () {
        toggleOn = true;
        refreshButtonSprite();
    }

    public void SwitchToOff () {
        toggleOn = false;
        refreshButtonSprite();
    }



    private void toggleActivated()
    {
        toggleOn = !toggleOn;
    }

    private void refreshButtonSprite()
    {
        // Needs a UIButton on the same object, which is looked up on every refresh.
        gameObject.GetComponent<UIButton>().normalSprite = isActive() ? "btn_on" : "btn_off";
    }

    private bool isActive()
    {
        return toggleOn;
    }
}
