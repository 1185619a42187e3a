/*
 * The platform's store: the full version and the ad-free product, asked and bought through it.
 */
using System;

public interface CCInAppPurchases {
	void buyFullVersion();
	void isFullVersion(Action<bool> onComplete);
	void buyAdFree();
	void isAdFree(Action<bool> onComplete);
	void InitDelegates();
	void RemoveDelegates();
}
