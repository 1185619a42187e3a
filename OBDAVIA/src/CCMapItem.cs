/*
 * Unity component for one level button on the level map. On start it shows the level number, an
 * open or closed look depending on whether the previous level is finished, and, for open levels,
 * the stars, the diamond and the initial selection. Clicking it hands the level data to the state
 * machine and starts the game scene.
 */
using UnityEngine;
using TMPro;

public class CCMapItem : MonoBehaviour
{
	public CCLevelData _MapItemData;
	public TextMeshPro _TitleLabel;
	public GameObject _Open;
	public GameObject _Closed;
	public UISprite[] _MissionsCompletedSprite;
	public UISprite _DiamondSprite;
	public UIKeyNavigation _KeyNavigation;

	// Use this for initialization
	public void Start ()
	{
		_KeyNavigation.enabled = false;
		// The global id counts from zero, so id 0 is shown as "1".
		_TitleLabel.text = (_MapItemData.GetGlobalId () + 1).ToString ();
		_Open.SetActive (_MapItemData.IsPreviousLevelCompleted ());
		_Closed.SetActive (!_MapItemData.IsPreviousLevelCompleted ());
		if (_MapItemData.IsPreviousLevelCompleted ()) {
			int missions = _MapItemData.GetMissionCompletedCount ();
			// Turns on one star per completed mission, so the count must not exceed the length of
			// the sprite array.
			for (int i = 0; i < missions; i++) {
				_MissionsCompletedSprite [i].spriteName = "star_on";
			}
			if (_MapItemData.IsDiamondCollected ()) {
				_DiamondSprite.spriteName = "Cristall_collected";
			}
			// Levels are compared by hash, so the button for the last level the player chose
			// starts selected and highlighted.
			if (_MapItemData.GetHash () == CCLevelManagerData.GetLastSelectedLevel ().GetHash ()) {
				_KeyNavigation.startsSelected = true;
				_Open.GetComponent<UIButton> ().SetState (UIButtonColor.State.Hover, false);
			}
			// Closed levels keep key navigation off and cannot be reached with the controller.
			_KeyNavigation.enabled = true;
		}
	}

	public void OnClick ()
	{
		CCStateMachine.getInstance().map = _MapItemData;
		TransitionManager.GetInstance().LoadGame();

	}
}
