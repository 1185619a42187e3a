/*
 * Unity component for the world selection screen. On start it shows collected diamonds and
 * completed missions against their maximums. Button handlers open other screens through
 * TransitionManager; the stone age and pirate buttons both open the same level select. Each frame
 * it checks the active InControl device and returns to the start menu when Action2 is pressed.
 */
using UnityEngine;
using TMPro;
using InControl;

public class CCWorldSelectManager : MonoBehaviour
{
	public TextMeshPro stoneAgeDiamonds;
	public TextMeshPro stoneAgeMissions;

	// Use this for initialization
	public void Start ()
	{
		int diamonds = CCLevelManagerData.GetCollectedDiamondCount();
		int maxDiamonds = CCLevelManagerData.GetMaxDiamondCount();
		// D2 pads to two digits, so 7 of 12 shows as "07/12".
		stoneAgeDiamonds.text = string.Format("{0:D2}/{1:D2}", diamonds, maxDiamonds);

		int missions = CCLevelManagerData.GetMissions();
		int maxMissions = CCLevelManagerData.GetMaxMissions();
		stoneAgeMissions.text = string.Format("{0:D2}/{1:D2}", missions, maxMissions);

	}
	
	public void SelectCustom ()
	{
		TransitionManager.GetInstance ().LoadStartMenu ();
	}

	public void SelectSkin ()
	{
		TransitionManager.GetInstance ().LoadSkinSelect ();
	}

	public void SelectStory ()
	{
		// Opens an external web video in the system browser instead of changing scene.
		Application.OpenURL ("https://www.youtube.com/watch?v=Q9hyOWAPkLk");
	}

	public void SelectStoneAge ()
	{
		TransitionManager.GetInstance ().LoadLevelSelect ();
	}
	
	public void SelectPirates ()
	{
		TransitionManager.GetInstance ().LoadLevelSelect ();
	}

	public void SelectFuture ()
	{
		// Only logs a message; no scene is loaded.
		Debug.Log ("FUTURE COMING SOON");
	}

	public void Update ()
	{
		InputDevice device = InputManager.ActiveDevice;
		if (device.Action2.WasPressed) {
			TransitionManager.GetInstance ().LoadStartMenu ();
		}
	}
}
