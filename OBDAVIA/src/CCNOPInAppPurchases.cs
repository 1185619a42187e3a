/*
 * Reports both products as owned by calling onComplete with true at once, on the caller's thread.
 * Buy calls and delegate setup do nothing.
 */
using System;
using UnityEngine;

public class CCNOPInAppPurchases : CCInAppPurchases
{
	public CCNOPInAppPurchases ()
	{
	}

    public void buyFullVersion()
    {
    }

    public void isFullVersion(Action<bool> onComplete)
    {
        onComplete(true);
    }

    public void buyAdFree()
    {
    }

    public void isAdFree(Action<bool> onComplete)
    {
        onComplete(true);
    }

    public void RemoveDelegates()
    {
        
    }

    public void InitDelegates()
    {
        
    }
}
