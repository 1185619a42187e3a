/*
 * Keeps a static instance set in Awake and activates the match display panel on Start and on each
 * StartRound.
 */
using UnityEngine;

public class CCDeathmatchManager : MonoBehaviour {

    public static CCDeathmatchManager instance;

    public CCDeathmatchPlayerHud[] playerHud;

    public UIPanel panel;

	// Use this for initialization
	public void Awake () {

        instance = this;

	}

    public void Start()
    {
        panel.gameObject.SetActive(true);
    }

    public void StartRound()
    {
        panel.gameObject.SetActive(true);
    }
}
