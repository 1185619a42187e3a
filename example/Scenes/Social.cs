// The objects of the leaderboards, ads, ad-free purchase and intro, as the scenes held them: each method adds them under
// the parent a scene builder gives; the Intro scene (the Android build's first scene) is built here, and the Play
// console's leaderboards are defined here.
using OBDAVIA;
using TMPro;
using UnityEngine;

public static partial class Scenes
{
	// The Play console's leaderboards: one per story level, named as the game names them ("StoneAge-101").
	public static void DefineLeaderboards()
	{
		foreach (CCLevelData level in CCLevelManagerData.GetAllLevels())
			GooglePlayManager.Instance.DefineLeaderBoard("board" + level.GetGlobalId(), level.GetLeadboardName());
	}

	// The ads manager that the start menu and the game manager count app starts, finished levels and deaths with.
	public static CCUnityAdsManager AddUnityAdsManager(GameObject parent)
	{
		return Child(parent, "UnityAdsManager").AddComponent<CCUnityAdsManager>();
	}

	// A leaderboard tab's panel (inactive until the builder shows it): world record, own score and rank, friends grid.
	public static CCLeaderboardPanel AddLeaderboardPanel(GameObject parent)
	{
		GameObject go = Child(parent, "LeaderboardPanel");
		go.SetActive(false);
		CCLeaderboardPanel panel = go.AddComponent<CCLeaderboardPanel>();
		panel.worldRecordLabel = Child(go, "WorldRecord").AddComponent<TextMeshPro>();
		panel.myScoreItem = LeaderboardItem(go, "MyScore");
		panel.friendItem = LeaderboardItem(go, "Friend");
		panel.friendItem.gameObject.SetActive(false);
		panel.friendsGrid = Child(go, "Friends").AddComponent<UIGrid>();
		return panel;
	}

	static CCLeaderboardItem LeaderboardItem(GameObject parent, string name)
	{
		CCLeaderboardItem item = Child(parent, name).AddComponent<CCLeaderboardItem>();
		item.rankLabel = Child(item.gameObject, "Rank").AddComponent<TextMeshPro>();
		item.nameLabel = Child(item.gameObject, "Name").AddComponent<TextMeshPro>();
		item.scoreLabel = Child(item.gameObject, "Score").AddComponent<TextMeshPro>();
		item.avatarTexture = Child(item.gameObject, "Avatar").AddComponent<UITexture>();
		return item;
	}

	// The ad-free panel (inactive until the builder shows it): the buy panel with its button, or the thank-you panel.
	public static CCAdfreePanelController AddAdfreePanel(GameObject parent)
	{
		GameObject go = Child(parent, "AdfreePanel");
		go.SetActive(false);
		CCAdfreePanelController panel = go.AddComponent<CCAdfreePanelController>();
		panel.buyPanel = Child(go, "BuyPanel");
		Child(panel.buyPanel, "BuyAdfreeButton").AddComponent<UIButton>().onClick.Add(new EventDelegate(panel, "buyAdFree"));
		panel.thankYouPanel = Child(go, "ThankYouPanel");
		panel.thankYouPanel.SetActive(false);
		return panel;
	}

	// The world map's buy button, hidden by the manager once the store reports the ad-free purchase.
	public static UISprite AddWorldMapBuyButton(GameObject parent, CCWorldMapManager manager)
	{
		GameObject go = Child(parent, "BuyButton");
		go.AddComponent<UIButton>().onClick.Add(new EventDelegate(manager, "buyGame"));
		return manager.buyButton = go.AddComponent<UISprite>();
	}

	// The intro: on Android CCIntro plays the movie from the expansion file (asking for its download first) and goes
	// to the start menu while its sound plays on awake; other builds play it as a movie texture with its sound
	// (CCMovieAudioController).
	static void BuildIntro()
	{
		AddTransitionManager();
		GameObject intro = new GameObject("Intro");
		intro.SetActive(false);
		intro.AddComponent<AudioSource>().clip = AudioClip.Create("IntroSound", 60 * 44100, 2, 44100, false);
		if (Application.platform == RuntimePlatform.Android)
			intro.AddComponent<CCIntro>();
		else
			AddMovie(intro, intro.GetComponent<AudioSource>());
		intro.SetActive(true);
	}
}
