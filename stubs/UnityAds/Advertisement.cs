// Stand-in for Unity Ads (UnityEngine.Advertisements.Advertisement): no ad network; an ad is ready once initialised,
// and each ad shown is counted and logged.
namespace UnityEngine.Advertisements
{
	public static class Advertisement
	{
		// Stand-in's own: the game id given and the number of ads shown.
		public static string gameId;
		public static int shownCount;

		public static void Initialize(string appId, bool testMode)
		{
			gameId = appId;
		}

		public static bool IsReady()
		{
			return gameId != null;
		}

		public static void Show()
		{
			if (!IsReady())
				return;
			shownCount++;
			Debug.Log("Unity Ads: ad shown");
		}
	}
}
