/*
 * Holds references to the mission and finish overlay titles and their tab managers.
 */
using UnityEngine;

public class CCMissionGuiManager : MonoBehaviour {

	public TMPro.TextMeshPro missionInfoOverlayTitle;
	public CCInfoTabManager missionsAndSkinsInfoTabManager;

	public TMPro.TextMeshPro finishInfoOverlayTitle;
	public CCInfoTabManager finishAndMissionsInfoTabManager;

}
