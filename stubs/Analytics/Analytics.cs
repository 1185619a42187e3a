// Stand-in for the Google Universal Analytics plug-in (Analytics.gua): nothing is sent; event hits are recorded.
using System.Collections.Generic;

public static class Analytics
{
	public static GoogleUniversalAnalytics gua = new GoogleUniversalAnalytics();
}

public class GoogleUniversalAnalytics
{
	// Stand-in's own: the hits sent, in order.
	public readonly List<(string category, string action, string label, int value)> eventHits = new List<(string, string, string, int)>();

	public void sendEventHit(string eventCategory, string eventAction, string eventLabel, int eventValue)
	{
		eventHits.Add((eventCategory, eventAction, eventLabel, eventValue));
	}
}
