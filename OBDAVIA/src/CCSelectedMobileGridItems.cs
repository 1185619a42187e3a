/*
 * Shows or hides each configured info button once at start, depending on the platform, then
 * repositions the grid so the remaining buttons close up.
 */
using UnityEngine;

[System.Serializable]
public class CCAdditionalMobileInfoPanel {
	public CCMobileEnum showIn;
	public UISprite button;
}

[RequireComponent(typeof(UIGrid))]
public class CCSelectedMobileGridItems : MonoBehaviour {

	public CCAdditionalMobileInfoPanel[] additionalInfoPanel;

	void Start () {
		for(int i = 0; i < additionalInfoPanel.Length; i++ ) {
			if(isVisibleOnPlatform(additionalInfoPanel[i].showIn)) {
				additionalInfoPanel[i].button.gameObject.SetActive(true);
			} else {
				additionalInfoPanel[i].button.gameObject.SetActive(false);
			}
		}	
		gameObject.GetComponent<UIGrid>().Reposition();	
	}

	bool isVisibleOnPlatform(CCMobileEnum showIn) {
		bool isAndroid = false;
		if(Application.platform == RuntimePlatform.Android) {
			isAndroid = true;
		}
		// BOTH shows on every platform and ANDROID only on an Android device; any other value is
		// hidden everywhere.
		return showIn == CCMobileEnum.BOTH || (showIn == CCMobileEnum.ANDROID && isAndroid);
	}
}
