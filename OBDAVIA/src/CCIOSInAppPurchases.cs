/*
 * Every purchase and ownership call throws NotSupportedException, so onComplete callbacks never
 * run. The delegate methods do nothing, as there are no events to join or leave.
 */
using System;
using UnityEngine;

public class CCIOSInAppPurchases : CCInAppPurchases
{
	public CCIOSInAppPurchases ()
	{
	}
    
    public void buyFullVersion()
    {
        throw new System.NotSupportedException();
    }

    public void isFullVersion(Action<bool> onComplete)
    {
        throw new System.NotSupportedException();
    }

    public void buyAdFree()
    {
        throw new System.NotSupportedException();
    }

    public void isAdFree(Action<bool> onComplete)
    {
        throw new System.NotSupportedException();
    }

    public void RemoveDelegates()
    {
        
    }

    public void InitDelegates()
    {
        
    }
}
