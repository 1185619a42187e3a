// Stand-in for the Android native plug-in's Google Play billing (AndroidInAppPurchaseManager, AndroidInventory,
// BillingResult, GooglePurchaseTemplate): the store answers "not purchased". Billing setup and product retrieval
// succeed on the next frame; a purchase request is recorded and never completed, so no purchase is ever reported.
using System;
using System.Collections.Generic;
using System.Linq;

public class GooglePurchaseTemplate
{
	public string SKU;
}

public class BillingResult
{
	public bool isSuccess;
	public string message;
	public GooglePurchaseTemplate purchase;
}

public class AndroidInventory
{
	private readonly List<GooglePurchaseTemplate> purchases = new List<GooglePurchaseTemplate>();

	public bool IsProductPurchased(string SKU)
	{
		return purchases.Any(p => p.SKU == SKU);
	}

	// Stand-in's own: used by tests only. The stand-in never calls it, so the inventory holds no purchase otherwise.
	public void AddPurchase(GooglePurchaseTemplate purchase)
	{
		purchases.Add(purchase);
	}
}

public class AndroidInAppPurchaseManager
{
	private static AndroidInAppPurchaseManager instance;

	public static AndroidInAppPurchaseManager Instance
	{
		get { return instance ?? (instance = new AndroidInAppPurchaseManager()); }
	}

	public static event Action<BillingResult> ActionBillingSetupFinished;
	public static event Action<BillingResult> ActionRetrieveProducsFinished;
#pragma warning disable CS0067 // never raised: no purchase completes here
	public static event Action<BillingResult> ActionProductPurchased;
#pragma warning restore CS0067

	public AndroidInventory inventory = new AndroidInventory();

	// Stand-in's own: the SKUs whose purchase was requested, in order.
	public readonly List<string> purchaseRequests = new List<string>();

	private bool retrieving;

	public bool IsInventoryLoaded { get; private set; }

	public void loadStore()
	{
		AndroidNativeFrames.Later(delegate
		{
			if (ActionBillingSetupFinished != null)
				ActionBillingSetupFinished(new BillingResult { isSuccess = true, message = "" });
		});
	}

	// Requests made while one is under way share its result.
	public void retrieveProducDetails()
	{
		if (retrieving)
			return;
		retrieving = true;
		AndroidNativeFrames.Later(delegate
		{
			retrieving = false;
			IsInventoryLoaded = true;
			if (ActionRetrieveProducsFinished != null)
				ActionRetrieveProducsFinished(new BillingResult { isSuccess = true, message = "" });
		});
	}

	// Recorded only: the purchase flow never completes here, so ActionProductPurchased is never raised.
	public void purchase(string SKU)
	{
		purchaseRequests.Add(SKU);
		UnityEngine.Debug.Log("Google Play billing: purchase of " + SKU + " requested (it never completes here)");
	}
}
