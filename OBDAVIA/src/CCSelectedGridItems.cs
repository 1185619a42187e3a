/*
 * At start, shows each additional info panel only on its platform: ALWAYS everywhere, MOBILE on
 * mobile, CONSOLE elsewhere. It then repositions the grid.
 */
using UnityEngine;

[RequireComponent(typeof(UIGrid))]
public class CCSelectedGridItems : MonoBehaviour {
	public CCAdditionalInfoPanel[] additionalInfoPanel;

	void Start() {
		for(int i=0;i<additionalInfoPanel.Length;i++) {
			if(isVisibleOnActiveDevice(additionalInfoPanel[i].showIn)) {
				additionalInfoPanel[i].content.gameObject.SetActive(true);
			} else {
				additionalInfoPanel[i].content.gameObject.SetActive(false);
			}
		}
		gameObject.GetComponent<UIGrid>().Reposition();
	}

	private bool isVisibleOnActiveDevice(CCInfoTabEnum showIn) {
		bool isMobile = Application.isMobilePlatform;
		// Any other showIn value hides the panel on every platform.
		return 	(showIn == CCInfoTabEnum.ALWAYS) 
			|| 	(showIn == CCInfoTabEnum.MOBILE && isMobile) 
			|| 	(showIn == CCInfoTabEnum.CONSOLE && !isMobile);
	}
}
