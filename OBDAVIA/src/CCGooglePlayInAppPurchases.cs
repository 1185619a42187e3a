/*
 * Queues store requests until Google Play is connected and the product inventory is loaded, then
 * runs them in the order they were added. doStore picks one of three paths. If connected with the
 * inventory loaded, the action runs at once. If connected without it, the store loads and the
 * action waits in onLoadingActions. If not connected, it connects and parks work in
 * waitingActions. InitDelegates must be called first, or the queues are never drained.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class CCGooglePlayInAppPurchases : CCInAppPurchases
{
    /// <summary>
    /// Drained only by a successful connection result; after a failure the entries stay queued
    /// until a later success.
    /// </summary>
    private List<Action> waitingActions = new List<Action> ();
    /// <summary>
    /// Drained when product retrieval succeeds; a failed retrieval leaves these actions waiting.
    /// </summary>
    private List<Action> onLoadingActions = new List<Action>();
    
	public CCGooglePlayInAppPurchases ()
	{
	}

    static string fullGame = "de.jaldatra.commandercool2.fullgame";
    static string adFree = "de.jaldatra.commandercool2.adfree";

    ~CCGooglePlayInAppPurchases()
    {
        RemoveDelegates();
    }
    
    public void RemoveDelegates()
    {
        GooglePlayConnection.ActionConnectionResultReceived -= ActionConnectionResultReceived;
        AndroidInAppPurchaseManager.ActionBillingSetupFinished -= OnBillingConnected;
        AndroidInAppPurchaseManager.ActionRetrieveProducsFinished -= OnRetriveProductsFinised;
        AndroidInAppPurchaseManager.ActionProductPurchased -= OnProductPurchased;
    }

    public void InitDelegates()
    {
        GooglePlayConnection.ActionConnectionResultReceived += ActionConnectionResultReceived;
        AndroidInAppPurchaseManager.ActionBillingSetupFinished += OnBillingConnected;

        AndroidInAppPurchaseManager.ActionRetrieveProducsFinished += OnRetriveProductsFinised;
        AndroidInAppPurchaseManager.ActionProductPurchased += OnProductPurchased;
    }

    void ActionConnectionResultReceived (GooglePlayConnectionResult result)
    {
        if (result.IsSuccess)
        {
            // The actions run in the order they were queued, and the list is cleared only
            // afterwards.
            waitingActions.ForEach(
                action =>
            {
                action();
            });
            waitingActions.Clear();
        }
        else
        {
            Debug.LogWarning("Connection failed with code: " + result.code.ToString());
        }
    }

    public void buyAdFree()
    {
        doStore(delegate
        {
            AndroidInAppPurchaseManager.Instance.purchase(adFree);
        });
    }

    public void buyFullVersion()
    {
        doStore(delegate
        {
            AndroidInAppPurchaseManager.Instance.purchase(fullGame);
        });
    }

    void doStore(Action storeAction)
    {
        // Example: when disconnected with no inventory, the action waits three steps: the
        // connection, then billing setup, then product retrieval, before it runs.
        switch(GooglePlayConnection.state)
        {
            case GPConnectionState.STATE_CONNECTED:
                if(!AndroidInAppPurchaseManager.Instance.IsInventoryLoaded)
                {
                    AndroidInAppPurchaseManager.Instance.loadStore();
                    onLoadingActions.Add(storeAction);
                }
                else
                {
                    storeAction();
                }
                break;
            default:
                GooglePlayConnection.Instance.connect();
                // The inventory check happens now, before connecting, so the choice between
                // loading the store and running directly is fixed at queue time.
                if(!AndroidInAppPurchaseManager.Instance.IsInventoryLoaded)
                {
                    waitingActions.Add(delegate
                    {
                        AndroidInAppPurchaseManager.Instance.loadStore();
                        onLoadingActions.Add(storeAction);
                    });
                }
                else
                {
                    waitingActions.Add(storeAction);
                }
                break;
        }
    }

    public void isAdFree(Action<bool> onComplete)
    {
        // onComplete is called only once the inventory is available; if connecting or loading
        // never succeeds, it is never called.
        doStore(delegate
        {
            onComplete(
                AndroidInAppPurchaseManager.Instance.inventory.IsProductPurchased(adFree));
        });
    }

    public void isFullVersion(Action<bool> onComplete)
    {
        doStore(delegate
            {
                onComplete(
                    AndroidInAppPurchaseManager.Instance.inventory.IsProductPurchased(fullGame));
            });
    }
    
    void OnBillingConnected(BillingResult result)
    {
        if(result.isSuccess)
        {
            // Requesting product details only after billing setup succeeds is what eventually
            // releases onLoadingActions.
            AndroidInAppPurchaseManager.Instance.retrieveProducDetails();
        }
    }

    void OnRetriveProductsFinised(BillingResult result)
    {
        if(result.isSuccess)
        {
            onLoadingActions.ForEach(
                action =>
                {
                    action();
                });
            onLoadingActions.Clear();
        }
    }

    void OnProductPurchased(BillingResult result)
    {
        if(result.isSuccess)
        {
            //Product Purchased
            //You can check what product is it by looking at result.purchase.SKU field
            OnProcessingPurchasedProduct(result.purchase);
        }
    }

    void OnProcessingPurchasedProduct(GooglePurchaseTemplate purchase)
    {
        // This message appears for every successful purchase; the purchase argument is not read.
        AndroidMessage.Create ("Thank You!", "Commander Cool 2 is now ad free");
    }
}
