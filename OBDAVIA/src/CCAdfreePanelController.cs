/*
 * Swaps the buy view for the thank-you view whenever the panel is enabled and the purchase service
 * reports ad-free status.
 */
using UnityEngine;

public class CCAdfreePanelController : MonoBehaviour {

	public GameObject buyPanel;
	public GameObject thankYouPanel;

	/// <summary>
	/// Static, so every panel instance shares one purchase service and its delegates.
	/// </summary>
	public static CCInAppPurchases inAppPurchases = new CCGooglePlayInAppPurchases();

	void OnEnable () {
		inAppPurchases.isAdFree( isAdfree => {
			if(isAdfree) {
				buyPanel.gameObject.SetActive(false);
				thankYouPanel.gameObject.SetActive(true);
			}
		});
	}

	public void Start() {
		inAppPurchases.InitDelegates();
	}

	public void OnDestroy() {
		inAppPurchases.RemoveDelegates();
	}

	public void buyAdFree() {
		inAppPurchases.buyAdFree();
	}
	public void restore() {
	}
}
