/*
 * Fills one mission row from the game manager's mission at missionID each time it is enabled:
 * text, progress, medal sprite and a star. A finish screen shows the star on or failed, while a
 * pause screen shows it on, failed or off. In both, a completion saved for the current map's hash
 * turns the star on whatever the live result.
 */
using UnityEngine;

public class CCMissionGUIBuilder : MonoBehaviour {
	public int missionID;
	public bool isFinish;

	public TMPro.TextMeshPro missionLabel;
	public TMPro.TextMeshPro missionProgress;
	
	public UISprite medal;
	public UISprite star;

	public Sprite starOn;
	public Sprite starOff;
	public Sprite starFail;

	private void OnEnable() {
		if(missionID > 2) {
			// An out-of-range ID is only logged; the count check below still guards the list
			// access.
			Debug.LogError("Mission IDs must be 0, 1 or 2! But the MissionID = " + missionID);
		}
		if(CCGameManager.GetInstance().missions.Count > missionID) {
			CCMission mission = CCGameManager.GetInstance().missions[missionID];
			UpdateLabels(mission);
			UpdateMedal(mission);
			UpdateStar(mission);	
		}	
	}
	
	private void UpdateLabels(CCMission mission) {
		missionLabel.text = mission.GetText();
		missionProgress.text = mission.GetProgress();
	}
	
	private void UpdateMedal(CCMission mission) {
		medal.spriteName = mission.GetSymbol();
	}
		
	private void UpdateStar(CCMission mission) {
		if(isFinish) {
			UpdateFinishStar(mission);
		} else {
			UpdatePauseStar(mission);
		}
	}

	private void UpdateFinishStar(CCMission mission) {		
		if (mission.FinishEvaluate() || IsMissionFinishedInDB()) {
			star.spriteName = starOn.name;
		} else {
			star.spriteName = starFail.name;
		}
	}
	
	private void UpdatePauseStar(CCMission mission) {
		// Evaluate's 1 and -1 choose on and failed; any other value leaves the star off.
		switch(EvaluateMissionOnPauseWithDB(mission)) {
		case 1:
			star.spriteName = starOn.name;
			break;
		case -1:
			star.spriteName = starFail.name;
			break;
		default:
			star.spriteName = starOff.name;
			break;
		}
	}

	private string CurrentMapHash() {
		return CCStateMachine.getInstance().map.GetHash();
	}

	private bool IsMissionFinishedInDB() {
		return CCDataManager.LoadMissionCompleted(CurrentMapHash(), missionID);
	}

	private int EvaluateMissionOnPauseWithDB(CCMission mission) {
		if(IsMissionFinishedInDB()) {
			return 1;
		}
		return mission.Evaluate();
	}
}
