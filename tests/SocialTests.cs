/*
 * Plays the game through its scenes with GameHarness input scripts and checks what reaches the
 * Google Play, billing and Unity Ads layers: scores, achievements, purchase requests, ads shown
 * and the cloud save file. Every test instance resets shared static state in its constructor and
 * again in Dispose, so saved data, purchases, boards, friends and achievements do not leak between
 * tests. The helpers build on each other. Start loads a scene on a chosen platform, PlayLevel101
 * enters level 101 from the world map, and PlayAndFinishLevel101 adds play time, deaths, an
 * optional second pad and the finish. Cloud loading is tested in separate processes so saved data
 * is read afresh.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using OBDAVIA;
using TMPro;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

// Leaderboards, achievements, cloud save, ad-free purchase, ads and the intro, through the Google Play backend.
public class SocialTests : IDisposable
{
	/// <summary>
	/// Product ID of the ad-free purchase; tests add it to the inventory to act as a buyer and read
	/// it back from purchase requests.
	/// </summary>
	const string AdFreeSku = "de.jaldatra.commandercool2.adfree";

	// A fresh run's game data (nothing saved, nothing bought).
	public SocialTests() { ResetStatics(); }

	public void Dispose()
	{
		UnityHost.Reset();
		ResetStatics();
	}

	static void ResetStatics()
	{
		// Every list and dictionary the tests fill is cleared, and the inventory and expansion
		// path start empty, so the expansion file and purchase checks begin from nothing.
		GameHarness.SetSavedData();
		AndroidInAppPurchaseManager.Instance.inventory = new AndroidInventory();
		GooglePlayDownloader.ExpansionFilePath = null;
		GooglePlayManager play = GooglePlayManager.Instance;
		play.leaderBoards.Clear();
		play.definedBoards.Clear();
		play.friends.Clear();
		play.unlockedAchievements.Clear();
		play.achievementSteps.Clear();
	}

	// The program started on a platform at a scene (on Android the build's first scene is the intro).
	static void Start(string scene, RuntimePlatform platform = RuntimePlatform.Android)
	{
		GameHarness.Start();
		// The platform is set before the scene loads, so the scene starts under that platform; ten
		// frames follow before the test acts.
		UnityHost.SetPlatform(platform);
		Application.LoadLevel(scene);
		UnityHost.Step(10);
	}

	// Level 101 started from the world map: the game opens with the mission overlay.
	static void PlayLevel101()
	{
		Application.LoadLevel("WorldMap");
		UnityHost.Step(5);
		// Return starts the selected level and 200 frames cover the load; the assertion fails the
		// calling test if the game scene was not reached.
		GameHarness.Run("key Return", "frames 200");
		Assert.Equal("Game", Application.loadedLevelName);
	}

	// Level 101 played for two seconds after the mission overlay is closed, then finished at its goal.
	static void PlayAndFinishLevel101(int deaths = 0, bool secondPad = false)
	{
		PlayLevel101();
		GameHarness.Run("click ResumeButton", "frames 100");
		for (int i = 0; i < deaths; i++) FallBelowTheMap();
		// A second pad joins with a button (pads join on non-touch platforms only).
		if (secondPad) GameHarness.Run("attach Pad", "press Pad Action1");
		// Touching the Finish object with the player's spine ends the level, and 60 frames let the
		// results be handled.
		GameHarness.Run("touch Finish PlayerSpine-1", "frames 60");
	}

	// The player falls below the map (physics is not simulated: the host moves it there) and respawns.
	static void FallBelowTheMap()
	{
		CCPlayer player = CCGameManager.GetInstance().playerList[0];
		// Only y changes, to -1000, with x kept and z set to 0; 80 frames cover the fall and the
		// respawn.
		player.transform.position = new Vector3(player.transform.position.x, -1000f, 0f);
		UnityHost.Step(80);
	}

	static string Text(GameObject parent, string path)
	{
		// Reads the TextMeshPro text of a child found by slash path; a wrong path fails with a
		// null reference.
		return parent.transform.Find(path).GetComponent<TextMeshPro>().text;
	}

	[Fact]
	public void AndroidIntroPlaysItsSoundFetchesTheExpansionFileThenPlaysTheMovieAndGoesToTheStartMenu()
	{
		GameHarness.Start();
		UnityHost.SetPlatform(RuntimePlatform.Android);
		Application.LoadLevel("Intro");
		UnityHost.Step();
		Assert.True(GameObject.Find("Intro").GetComponent<AudioSource>().isPlaying);
		UnityHost.Step(120);
		Assert.Equal("StartMenu", Application.loadedLevelName);
		// By the time the start menu is loaded, the expansion path is set and the main OBB file
		// exists there.
		Assert.True(File.Exists(Path.Combine(GooglePlayDownloader.ExpansionFilePath, GooglePlayDownloader.MainOBBFileName)));
	}

	[Fact]
	public void MovieIntroPlaysWithItsSoundAndMovesOnAtTheEndOrOnAKey()
	{
		Start("Intro", RuntimePlatform.LinuxPlayer);
		MobileMovieTexture movie = GameObject.Find("Intro").GetComponent<MobileMovieTexture>();
		Assert.True(movie.IsPlaying);
		Assert.True(GameObject.Find("Intro").GetComponent<AudioSource>().isPlaying);
		// 3100 frames let the movie run to its end with no input.
		UnityHost.Step(3100);
		Assert.Equal("StartMenu", Application.loadedLevelName);

		Application.LoadLevel("Intro");
		UnityHost.Step(10);
		// The second run is skipped with Space, and 120 frames are enough where the full movie
		// needed 3100.
		GameHarness.Run("key Space");
		UnityHost.Step(120);
		Assert.Equal("StartMenu", Application.loadedLevelName);
	}

	[Fact]
	public void SkinSelectFromTheWorldMapOffersThePlayersSkins()
	{
		Start("WorldMap");
		// DownArrow moves the selection one skin on, and that choice is saved for player 0 as
		// index 1 of the skin names.
		GameHarness.Run("click SelectSkin", "frames 150", "key DownArrow", "frames 20");
		Assert.Equal(Prefabs.SkinNames.Length, GameObject.Find("UI Root/Skins/SkinSelect1/ScrollView/SkinGrid").transform.childCount);
		Assert.Equal(Prefabs.SkinNames[1], CCDataManager.LoadSkinForPlayer(0));
	}

	[Fact]
	public void LeaderboardTabShowsWorldRecordOwnScoreAndRankAndThreeFriendsAlsoWhenReopened()
	{
		Start("StartMenu");
		GooglePlayManager play = GooglePlayManager.Instance;
		// Scores are times in milliseconds and lower ranks higher, as the 30000 world record ahead
		// of 45500 shows.
		GPLeaderBoard board = play.definedBoards.Values.Single(b => b.name == "StoneAge-101");
		board.SubmitScore("stranger", 30000);
		board.SubmitScore(play.player.playerId, 45500);
		for (int i = 1; i <= 4; i++)
		{
			play.friends.Add(new GooglePlayerTemplate("friend" + i, "Friend" + i));
			// The friends score 42000, 44000, 46000 and 48000.
			board.SubmitScore("friend" + i, 40000 + i * 2000);
		}
		PlayLevel101();
		// The key sequence switches away from the tab and back again, so the panel below is the
		// one shown after reopening.
		GameHarness.Run("key Alpha2", "key Alpha2", "frames 10", "key Alpha1", "key Alpha2", "frames 10");

		GameObject panel = GameObject.Find("MissionOverlay").GetComponentInChildren<CCLeaderboardPanel>().gameObject;
		Assert.Equal("30:000 s", Text(panel, "WorldRecord"));
		// Ordered, the times are 30000, 42000, 44000, 45500, 46000 and 48000, so the player's
		// 45500 is fourth.
		Assert.Equal("#4", Text(panel, "MyScore/Rank"));
		Assert.Equal("45:500 s", Text(panel, "MyScore/Score"));
		Transform friends = panel.transform.Find("Friends");
		// Only three of the four friends are listed; Friend4, with the slowest time of 48000, is
		// the one left out.
		Assert.Equal(3, friends.childCount);
		Assert.Equal(new[] { "Friend1", "Friend2", "Friend3" }, friends.Cast<Transform>().Select(f => Text(f.gameObject, "Name")));
		Assert.Equal("#4", Text(friends.GetChild(2).gameObject, "Rank"));
	}

	[Fact]
	public void FinishingALevelSubmitsItsBestTimeToTheLevelsBoardAndTheLogShowsItAndTheAchievements()
	{
		Start("StartMenu");
		List<string> log = GameHarness.CaptureLog();
		PlayAndFinishLevel101();
		// The best time is saved in seconds and cast to whole milliseconds, so 2.3456 s becomes
		// 2345. The range of 1000 to 10000 allows a run of one to ten seconds.
		int best = (int)(CCDataManager.LoadMinRequiredTime(CCLevelManagerData.GetLevelById(101).GetHash()) * 1000);
		Assert.InRange(best, 1000, 10000);
		Assert.Equal(best, GooglePlayManager.Instance.definedBoards["board101"].GetCurrentPlayerScore(GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL).score);
		Assert.Contains("Google Play: score " + best + " submitted to leaderboard board101", log);
		Assert.Contains("Google Play: achievement STONEAGE_VISIT unlocked", log);
		Assert.Contains("Google Play: achievement STONEAGE_COMPLETE steps set to 1", log);
	}

	[Fact]
	public void FinishingACustomMapSubmitsToTheBoardNamedAfterItsAuthorAndTitle()
	{
		// The board is defined before the game starts, and the finished custom map's score must
		// land on it by this name.
		GPLeaderBoard board = GooglePlayManager.Instance.DefineLeaderBoard("custom101", "Custom-OBDAVIA-Stone Age 101");
		Start("CustomMaps");
		// The map is chosen by sending OnClick to the parent of its label in the default map list.
		GameObject.Find("DefaultMaps").GetComponentsInChildren<UILabel>().First(label => label.text == "Stone Age 101")
			.transform.parent.gameObject.SendMessage("OnClick");
		GameHarness.Run("frames 200", "click ResumeButton", "frames 100");
		Assert.Equal("Game", Application.loadedLevelName);
		GameHarness.Run("touch Finish PlayerSpine-1", "frames 60");
		Assert.InRange(board.GetCurrentPlayerScore(GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL).score, 1000, 10000);
	}

	[Fact]
	public void VisitingDyingAndFinishingAStoneAgeLevelWithTwoPlayersReachTheAchievements()
	{
		GooglePlayManager play = GooglePlayManager.Instance;
		// LinuxPlayer lets the second pad join.
		Start("StartMenu", RuntimePlatform.LinuxPlayer);
		PlayAndFinishLevel101(2, true);
		Assert.Equal(2, CCGameManager.GetInstance().playerList.Count);
		Assert.Contains("STORY_WITH_2_PLAYERS", play.unlockedAchievements);
		Assert.Contains("STONEAGE_VISIT", play.unlockedAchievements);
		Assert.Equal(2, play.achievementSteps["DEATHS"]);
		Assert.Equal(1, play.achievementSteps["STONEAGE_COMPLETE"]);
		// The all-stars count is expected to match the Stone Age one after a fresh run that played
		// only this level.
		Assert.Equal(play.achievementSteps["STONEAGE_STARS"], play.achievementSteps["ALL_STARS"]);
		Assert.Equal(0, play.achievementSteps["ALL_DIAMONDS"]);
	}

	[Fact]
	public void StartMenuButtonsOpenTheLeaderboardsAndAchievementsViews()
	{
		Start("StartMenu");
		List<string> log = GameHarness.CaptureLog();
		GameHarness.Run("click LeaderboardsButton", "click AchievementsButton");
		// The log is filtered to view-open lines, which must list both views in click order.
		Assert.Equal(new[] { "Google Play: leaderboards view opened", "Google Play: achievements view opened" }, log.Where(l => l.EndsWith("view opened")));
	}

	[Fact]
	public void WorldMapBuyButtonSendsTheRequestWhichNeverCompletesUntilATestSetsItPurchased()
	{
		Start("WorldMap");
		List<string> log = GameHarness.CaptureLog();
		GameHarness.Run("click BuyButton", "frames 10");
		Assert.Contains("Google Play billing: purchase of " + AdFreeSku + " requested (it never completes here)", log);
		// The request is logged, but the buy button remains because nothing completes the
		// purchase.
		Assert.NotNull(GameObject.Find("BuyButton"));

		// Adding the purchase to the inventory and reloading the world map makes the button
		// disappear.
		AndroidInAppPurchaseManager.Instance.inventory.AddPurchase(new GooglePurchaseTemplate { SKU = AdFreeSku });
		Application.LoadLevel("WorldMap");
		UnityHost.Step(10);
		Assert.Null(GameObject.Find("BuyButton"));
	}

	[Fact]
	public void EverySixthAppStartShowsAnAdOnlyAfterLevel103AndUnlessAdFree()
	{
		Start("StartMenu");
		List<string> log = GameHarness.CaptureLog();
		// Trace over 18 starts. In round 0 level 103 is not complete, so no ad is shown. In round
		// 1 it is, and only the sixth start shows one. In round 2 the ad-free purchase stops ads,
		// so the count stays one above the start and the log holds exactly one ad.
		int shown = Advertisement.shownCount;
		for (int round = 0; round < 3; round++)
		{
			if (round == 1) CCDataManager.SaveMapComplete(CCLevelManagerData.GetLevelById(103).GetHash());
			if (round == 2) AndroidInAppPurchaseManager.Instance.inventory.AddPurchase(new GooglePurchaseTemplate { SKU = AdFreeSku });
			for (int start = 1; start <= 6; start++)
			{
				Application.LoadLevel("StartMenu");
				UnityHost.Step(10);
				Assert.Equal(round == 2 || (round == 1 && start == 6) ? shown + 1 : shown, Advertisement.shownCount);
			}
		}
		Assert.Single(log, "Unity Ads: ad shown");
	}

	// A desktop run of the example program (its own process, so the saved data is loaded anew) on a data folder; it quits at once.
	static void RunProgram(string dataFolder)
	{
		// Runs the test's program assembly through dotnet, with input and output redirected so the
		// test can type quit and wait.
		ProcessStartInfo info = new ProcessStartInfo("dotnet", "\"" + typeof(Program).Assembly.Location + "\"")
			{ RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false };
		// The data folder and platform reach the program through environment variables.
		info.Environment["OBDAVIA_DATA"] = dataFolder;
		info.Environment["OBDAVIA_PLATFORM"] = "LinuxPlayer";
		using (Process run = Process.Start(info))
		{
			run.StandardInput.WriteLine("quit");
			// Output is read to the end before waiting, so a full output pipe cannot keep the
			// process from exiting.
			run.StandardOutput.ReadToEnd();
			run.WaitForExit();
		}
	}

	[Fact]
	public void EverySaveReachesTheCloudAndANewRunLoadsFromItFirstThenFromPlayerPrefs()
	{
		// A unique temp folder keeps runs apart, and the cloud file sits at
		// GooglePlayCloud/ccsavegame inside it.
		string data = Path.Combine(Path.GetTempPath(), "obdavia-cloud-" + Guid.NewGuid().ToString("N"));
		string cloud = Path.Combine(data, "GooglePlayCloud", "ccsavegame");
		Directory.CreateDirectory(Path.GetDirectoryName(cloud));
		File.WriteAllText(cloud, "{\"Marker\":\"cloud\"}");
		RunProgram(data);
		// The first run loads the cloud file's marker and saves back to it, adding its own keys
		// such as the player controller.
		Assert.Contains("\"Marker\":\"cloud\"", File.ReadAllText(cloud));
		Assert.Contains("\"Player_0_Controller\":\"\"", File.ReadAllText(cloud));

		// Changed cloud content wins over what the previous run stored locally.
		File.WriteAllText(cloud, "{\"Marker\":\"cloud2\"}");
		RunProgram(data);
		Assert.Contains("\"Marker\":\"cloud2\"", File.ReadAllText(cloud));

		// With the cloud file gone, the run loads from PlayerPrefs, which still hold cloud2, and
		// writes that back to the cloud.
		File.Delete(cloud);
		RunProgram(data);
		Assert.Contains("\"Marker\":\"cloud2\"", File.ReadAllText(cloud));
	}

	[Fact]
	public void AdFreeTabShowsTheBuyPanelAndTheRequestNeverCompletesUntilATestSetsItPurchased()
	{
		Start("StartMenu");
		PlayLevel101();
		// Five Alpha2 presses reach the tab with the buy panel.
		GameHarness.Run("key Alpha2", "key Alpha2", "key Alpha2", "key Alpha2", "key Alpha2", "frames 10");
		Assert.NotNull(GameObject.Find("BuyPanel"));
		Assert.Null(GameObject.Find("ThankYouPanel"));
		int messages = AndroidMessage.shown.Count;
		GameHarness.Run("click BuyAdfreeButton", "frames 10");
		// The SKU is recorded as the last purchase request, and no Android message is shown for
		// it.
		Assert.Equal(AdFreeSku, AndroidInAppPurchaseManager.Instance.purchaseRequests[^1]);
		Assert.Equal(messages, AndroidMessage.shown.Count);

		// Once the purchase is in the inventory, reopening the tab shows the thank-you panel
		// instead of the buy panel.
		AndroidInAppPurchaseManager.Instance.inventory.AddPurchase(new GooglePurchaseTemplate { SKU = AdFreeSku });
		PlayLevel101();
		GameHarness.Run("key Alpha2", "key Alpha2", "key Alpha2", "key Alpha2", "key Alpha2", "frames 10");
		Assert.NotNull(GameObject.Find("ThankYouPanel"));
		Assert.Null(GameObject.Find("BuyPanel"));
	}

	[Fact]
	public void AfterLevel103EveryThirdFinishAndNinthDeathShowAnAdTheDeathOneWithTheAdFreeTab()
	{
		Start("StartMenu");
		CCDataManager.SaveMapComplete(CCLevelManagerData.GetLevelById(103).GetHash());
		int shown = Advertisement.shownCount;
		// Finishes are counted from the point level 103 is saved: finishes 1 and 2 show nothing,
		// and the third shows one ad.
		for (int finish = 1; finish <= 3; finish++)
		{
			PlayAndFinishLevel101();
			Assert.Equal(finish < 3 ? shown : shown + 1, Advertisement.shownCount);
		}

		PlayLevel101();
		GameHarness.Run("click ResumeButton", "frames 10");
		// Deaths continue from there: deaths 1 to 8 keep the count one above the start, and the
		// ninth adds the second ad, which leaves the ad-free tab's buy panel open in the mission
		// overlay.
		for (int death = 1; death <= 9; death++)
		{
			FallBelowTheMap();
			Assert.Equal(death < 9 ? shown + 1 : shown + 2, Advertisement.shownCount);
		}
		Assert.NotNull(GameObject.Find("UI Root/MissionOverlay/Tabs/AdFreeTab/AdfreePanel/BuyPanel"));
	}
}
