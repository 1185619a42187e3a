/*
 * Covers the world map, world select counters, custom maps listed from the folder or downloaded
 * over HTTP, saved progress, skins and a second run of the program. NewRun gives each test its own
 * empty data folder through an environment variable, resets host and input, sets up the program
 * again and recomputes mission and diamond tallies before loading a scene. SaveProgress writes
 * known progress that the map tests read back. The download test serves maps from a small HTTP
 * server on a background thread while Until steps frames until the result appears; the persistence
 * test starts the program as a child process on the same folder, feeding commands through standard
 * input and reading standard output.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using TMPro;
using UnityEngine;
using Xunit;

// The world map, world select and counters, custom maps, saved progress and settings.
public class WorldMapTests : IDisposable
{
	public void Dispose() { UnityHost.Reset(); }

	// A fresh run of the program on a data folder of its own: nothing saved yet.
	static string NewRun(string scene)
	{
		// The reset comes first, so the earlier test's scene and input devices are gone before
		// setup.
		UnityHost.Reset();
		InControl.InputManager.HostReset();
		// A GUID in the name gives a new, empty folder each run.
		string folder = Path.Combine(Path.GetTempPath(), "obdavia-test-" + Guid.NewGuid().ToString("N"));
		// Program.Setup runs after the variable is set; the child process in the persistence test
		// receives the same variable to reach the same folder.
		Environment.SetEnvironmentVariable("OBDAVIA_DATA", folder);
		Program.Setup();
		GameHarness.SetSavedData();
		// The tallies are recomputed after the data is emptied, so counters from an earlier test
		// do not carry over.
		CCLevelManagerData.UpdateMissions();
		CCLevelManagerData.UpdateDiamonds();
		Application.LoadLevel(scene);
		UnityHost.Step(5);
		return folder;
	}

	// Levels 101-104 done, 101 with two missions and its diamond; the marker was last on 104.
	static void SaveProgress()
	{
		// Saved progress is keyed by each level's hash, looked up from its id.
		for (int id = 101; id <= 104; id++) CCDataManager.SaveMapComplete(Hash(id));
		// Missions 0 and 1 of level 101 show as two of its three stars on the map.
		CCDataManager.SaveMissionComplete(Hash(101), 0);
		CCDataManager.SaveMissionComplete(Hash(101), 1);
		CCDataManager.SaveDiamondCollected(Hash(101));
		CCLevelManagerData.SetLastSelectedLevel(Hash(104));
		// The tallies are recomputed after saving, so world select counts the two missions and one
		// diamond.
		CCLevelManagerData.UpdateMissions();
		CCLevelManagerData.UpdateDiamonds();
	}

	static string Hash(int id) { return CCLevelManagerData.GetLevelById(id).GetHash(); }

	static string Sprite(string name) { return GameObject.Find("_WORLD_MAP_MANAGER/" + name).GetComponent<SpriteRenderer>().sprite.name; }

	/// <summary>
	/// Only names with a slash are looked up under _WORLD_MAP_MANAGER; plain names such as
	/// CollectedStars are found anywhere.
	/// </summary>
	static string Text(string name) { return GameObject.Find(name.Contains("/") ? "_WORLD_MAP_MANAGER/" + name : name).GetComponent<TextMeshPro>().text; }

	static AudioSource Sfx(string name) { return GameObject.Find(name).GetComponent<AudioSource>(); }

	[Fact]
	public void WorldMapShowsProgressWalksWithKeysAndALockedLevelDoesNotStart()
	{
		NewRun("StartMenu");
		SaveProgress();
		GameHarness.Run("click Play", "frames 100");
		Assert.Equal("WorldMap", Application.loadedLevelName);
		// With that progress, 101 is open with two stars and its diamond, 104 is active with the
		// marker on it, 105 is locked needing 4 missions and 1 diamond, and 106 is deactivated.
		Assert.Equal("MapOpen", Sprite("Level101"));
		Assert.Equal(new[] { "StarActivated", "StarActivated", "StarDeactivated", "DiamondActivated" },
			new[] { "Level101/Star1", "Level101/Star2", "Level101/Star3", "Level101/Diamond" }.Select(Sprite));
		Assert.Equal("MapActivated", Sprite("Level104"));
		Assert.Equal(GameObject.Find("Level104").transform.position, GameObject.Find("WorldMapPlayer").transform.position);
		Assert.Equal("MapLocked", Sprite("Level105"));
		Assert.Equal("x 4", Text("Level105/Locked/RequiredMissions"));
		Assert.Equal("x 1", Text("Level105/Locked/RequiredDiamonds"));
		Assert.Equal("MapDeactivated", Sprite("Level106"));

		GameHarness.Run("key RightArrow", "frames 30");
		Assert.Equal(GameObject.Find("Level105").transform.position, GameObject.Find("WorldMapPlayer").transform.position);
		// Return on a locked level plays only the locked sound and the scene stays on the world
		// map.
		GameHarness.Run("key Return", "frames 100");
		Assert.Equal("WorldMap", Application.loadedLevelName);
		Assert.NotEqual(0, Sfx("LockedSFX").playCount);
		Assert.Equal(0, Sfx("StartSFX").playCount);

		// Left past the first level while walking to it: the walk ends there and the marker still moves.
		GameHarness.Run("key LeftArrow", "frames 30", "key LeftArrow", "frames 30", "key LeftArrow", "frames 30", "key LeftArrow", "frames 2", "key LeftArrow", "frames 30");
		Assert.Equal(GameObject.Find("Level101").transform.position, GameObject.Find("WorldMapPlayer").transform.position);
		GameHarness.Run("key RightArrow", "frames 30");
		Assert.Equal(GameObject.Find("Level102").transform.position, GameObject.Find("WorldMapPlayer").transform.position);
	}

	[Fact]
	public void AnEpisodeNumbersItsLevelsAndMapsFromItsFirstLevel()
	{
		// The levels take ids from 210 upward, two of them, and each file name follows its id.
		CCEpisodeData episode = new CCEpisodeData("Pirates", 200, 210, 2);
		Assert.Equal(new[] { "210 map210.tmx", "211 map211.tmx" }, episode.GetLevels().Select(l => l.GetGlobalId() + " " + Path.GetFileName(l.GetFile())));
	}

	[Fact]
	public void ClickOnANodeWalksThereAndStartsItsLevelThroughTheFade()
	{
		NewRun("StartMenu");
		SaveProgress();
		GameHarness.Run("click Play", "frames 100");
		// After 18 frames the walk and fade are still going on the world map; 150 more frames
		// reach the Game scene on level 102.
		GameHarness.Run("click Level102", "frames 18");
		Assert.Equal("WorldMap", Application.loadedLevelName);
		UnityHost.Step(150);
		Assert.Equal("Game", Application.loadedLevelName);
		Assert.Equal(102, CCStateMachine.getInstance().map.GetGlobalId());
	}

	[Fact]
	public void WorldSelectCountsCollectedAgainstTotalAndItsButtonsGoWhereTheySay()
	{
		NewRun("StartMenu");
		SaveProgress();
		GameHarness.Run("click Play", "frames 100");
		// World counters show collected over total, the diamonds with two digits; the overall
		// stars count the two missions out of 102.
		Assert.Equal("01/34", Text("StoneAgeDiamonds"));
		Assert.Equal("02/102", Text("StoneAgeMissions"));
		Assert.Equal("2/102", Text("CollectedStars"));
		Assert.Equal("1/34", Text("CollectedDiamonds"));
		// The capture is taken before the clicks so the URL line from SelectStory is in it.
		List<string> log = GameHarness.CaptureLog();
		GameHarness.Run("click SelectStory", "click SelectSkin", "frames 100");
		Assert.Contains("OpenURL https://www.youtube.com/watch?v=Q9hyOWAPkLk", log);
		Assert.Equal("SkinSelect", Application.loadedLevelName);
		GameHarness.Run("click BackButton", "frames 100", "click SelectCustom", "frames 100");
		Assert.Equal("StartMenu", Application.loadedLevelName);
	}

	[Fact]
	public void CustomMapsListsTheFolderAndAClickedMapIsPlayedAsCustom()
	{
		// Eight hex characters from a GUID make the title and file name unique in a shared custom
		// map folder.
		string id = Guid.NewGuid().ToString("N").Substring(0, 8);
		NewRun("StartMenu");
		string file = Path.Combine(CCFilePath.GetCustomMapDirectory(), "custom-" + id + ".tmx");
		Directory.CreateDirectory(CCFilePath.GetCustomMapDirectory());
		// The file is written before the scene opens so the list finds it; the subtitle is the
		// author, a dash and the file name.
		File.WriteAllText(file, MapXml("Cave " + id, "cube"));
		try
		{
			GameHarness.Run("click CustomMaps", "frames 100");
			CCCustomMapItem item = Items("CustomMaps").Single(i => i.title.text == "Cave " + id);
			Assert.Equal("cube - custom-" + id + ".tmx", item.subtitle.text);
			item.SendMessage("OnClick");
			UnityHost.Step(100);
			Assert.Equal("Game", Application.loadedLevelName);
			CCLevelData map = CCStateMachine.getInstance().map;
			Assert.True(map.customMap);
			Assert.Equal(CCFilePath.GetMapXmlPath(CCMapType.CUSTOM), map.getXmlPath());
			Assert.EndsWith("custom-" + id + ".tmx", map.GetFile());

			// A default map chosen from the same scene is also played as custom but keeps the
			// story map XML path.
			Application.LoadLevel("CustomMaps");
			UnityHost.Step(5);
			Items("DefaultMaps").Single(i => i.subtitle.text.EndsWith(" - map101.tmx")).SendMessage("OnClick");
			UnityHost.Step(100);
			Assert.True(CCStateMachine.getInstance().map.customMap);
			Assert.Equal(CCFilePath.GetMapXmlPath(CCMapType.STORY), CCStateMachine.getInstance().map.getXmlPath());
		}
		finally { File.Delete(file); }
	}

	[Fact]
	public void CustomMapsFromAUrlAreDownloadedBeforePlayAndAFailedListShowsTheFailLabel()
	{
		string name = "custom-" + Guid.NewGuid().ToString("N").Substring(0, 8) + ".tmx";
		// Port 0 lets the system choose a free port, which the URL is built from.
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		string url = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/";
		// The list answer is a JSON array with one map URL on this server, and that URL returns
		// the map XML; the thread is a background thread so it does not keep the process alive.
		Thread server = new Thread(() => Serve(listener, new Dictionary<string, string> {
			{ "/list", "[\"" + url + "maps/" + name + "\"]" }, { "/maps/" + name, MapXml("Online", "web") } })) { IsBackground = true };
		server.Start();
		string downloaded = Path.Combine(CCFilePath.GetCustomMapDirectory(), name);
		try
		{
			Environment.SetEnvironmentVariable("OBDAVIA_MAPS_URL", url + "list");
			NewRun("CustomMaps");
			// The list is fetched while frames run, so the test waits for the item instead of
			// checking at once.
			Until(() => Items("CustomMaps").Any(i => i.title.text == "Online"));
			CCCustomMapItem item = Items("CustomMaps").Single(i => i.title.text == "Online");
			Assert.Equal("web - " + name, item.subtitle.text);
			item.SendMessage("OnClick");
			// Once Game loads, the file in the custom map folder equals the served XML, so the map
			// was downloaded before play.
			Until(() => Application.loadedLevelName == "Game");
			Assert.Equal(MapXml("Online", "web"), File.ReadAllText(downloaded));
			Assert.EndsWith(name, CCStateMachine.getInstance().map.GetFile());

			// With the listener stopped, a new run cannot fetch the list, and the panel shows its
			// fail label instead of the loading label.
			listener.Stop();
			NewRun("CustomMaps");
			Until(() => GameObject.Find("UI Root/CustomMaps/LoadingPanel/LoadingFailLabel") != null);
			Assert.Null(GameObject.Find("UI Root/CustomMaps/LoadingPanel/LoadingLabel"));
		}
		finally
		{
			// The variable is cleared so later runs do not fetch a list; stopping the listener
			// again ends the server thread if the test failed early.
			Environment.SetEnvironmentVariable("OBDAVIA_MAPS_URL", null);
			listener.Stop();
			File.Delete(downloaded);
		}
	}

	[Fact]
	public void ASecondRunStartsWithTheProgressAndSettingsTheFirstSaved()
	{
		string folder = NewRun("StartMenu");
		// One MusicVolume click saves 0.9 before the world map is entered.
		GameHarness.Run("click Settings", "frames 40", "click MusicVolume", "click CloseSettings", "frames 40");
		UnityHost.SetPlatform(RuntimePlatform.LinuxEditor);
		GameHarness.Run("click Play", "frames 100", "key LeftArrow", "key I");
		// All saved data is one JSON string in PlayerPrefs, which the cloud save holds as well;
		// key bindings are not part of it.
		string json = PlayerPrefs.GetString("DataJson");
		Assert.Contains("\"SettingsMusicVolume\":\"0.9\"", json);
		Assert.Contains("Map_" + Hash(134) + "_Completed", json);
		Assert.Equal(json, SocialManager.socialFeatures.getCloudSave().load());
		Assert.DoesNotContain("KeyboardBindings", json);

		// The second run: the program itself, started again on the same data folder.
		ProcessStartInfo start = new ProcessStartInfo("dotnet", "\"" + typeof(Program).Assembly.Location + "\"")
			{ RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false };
		start.Environment["OBDAVIA_DATA"] = folder;
		using (Process run = Process.Start(start))
		{
			// The child runs these commands in order; print writes the scene objects, so the
			// output shows that the world map on the second run includes the object for level 134.
			run.StandardInput.Write("click Play\nframes 100\nprint\nquit\n");
			// Closing standard input ends the command stream; reading all output before
			// WaitForExit keeps the child from blocking on a full output pipe.
			run.StandardInput.Close();
			string output = run.StandardOutput.ReadToEnd();
			run.WaitForExit();
			Assert.Contains("Loaded scene WorldMap", output);
			Assert.Contains("_WORLD_MAP_MANAGER/Level134/Number", output);
		}
	}

	// In the pause overlay's skins tab, down steps through the skins; an open one is put on the player and
	// saved, one that needs more diamonds than collected shows its lock and count and is not taken.
	[Fact]
	public void ASkinThatNeedsMoreDiamondsThanCollectedStaysLocked()
	{
		NewRun("StartMenu");
		// Return enters level 101; the first Escape closes its opening overlay, the second opens
		// the pause overlay, and Alpha2 selects the skins tab.
		GameHarness.Run("click Play", "frames 100", "key Return", "frames 250", "key Escape", "frames 60", "key Escape", "frames 40", "key Alpha2", "frames 20");
		CCPlayer player = CCGameManager.GetInstance().playerList[0];
		Assert.Equal("Caveman", player.playerSpine.skeletonAnimation.skeleton.Skin.Name);
		// Three steps down reach Robot, which is worn and saved; the fourth reaches Golden, which
		// a fresh run, with no diamonds, cannot take, so Robot stays worn and saved.
		GameHarness.Run("key DownArrow", "frames 10", "key DownArrow", "frames 10", "key DownArrow", "frames 10");
		Assert.Equal("Robot", player.playerSpine.skeletonAnimation.skeleton.Skin.Name);
		GameHarness.Run("key DownArrow", "frames 10");
		Assert.Equal("Robot", player.playerSpine.skeletonAnimation.skeleton.Skin.Name);
		Assert.Equal("Robot", CCDataManager.LoadSkinForPlayer(0));
		CCSkinItem golden = GameObject.Find("UI Root/MissionOverlay/Tabs/SkinsTab/SkinSelect1/ScrollView/SkinGrid")
			.GetComponentsInChildren<CCSkinItem>().Single(i => i._SkinData._Name == "Golden");
		Assert.Equal("SkinLocked", golden.GetComponent<UI2DSprite>().sprite2D.name);
		Assert.Equal("00/05", golden._Diamonds.text);
	}

	// Level 101, entered from the world map, is finished at its goal with its diamond; 102 is open on the world map.
	[Fact]
	public void AStoryLevelIsFinishedAtItsGoalAndTheNextLevelOpens()
	{
		NewRun("StartMenu");
		// ResumeButton closes the level's opening overlay; the touch commands put the player on
		// the diamond and then the goal before the finish and mission buttons lead to the world
		// map.
		GameHarness.Run("click Play", "frames 100", "key Return", "frames 250", "click ResumeButton", "frames 100",
			"touch Diamond PlayerSpine-1", "touch Finish PlayerSpine-1", "frames 200",
			"click FinishNextButton", "frames 200", "click MissionWorldMapButton", "frames 150");
		Assert.Equal("WorldMap", Application.loadedLevelName);
		// The capture is taken before print so the printed lines with sprite names land in it.
		List<string> log = GameHarness.CaptureLog();
		GameHarness.Run("print");
		Assert.Contains("  _WORLD_MAP_MANAGER/Level101/Diamond [DiamondActivated]", log);
		Assert.Contains("  _WORLD_MAP_MANAGER/Level102 [MapActivated]", log);
	}

	static IEnumerable<CCCustomMapItem> Items(string list)
	{
		return GameObject.Find("UI Root/" + list + "/Grid").GetComponentsInChildren<CCCustomMapItem>();
	}

	static string MapXml(string title, string author)
	{
		// Title and author are put into attribute values as they are, so they must not contain
		// quotes or angle brackets.
		return "<map width=\"4\" height=\"2\" tilewidth=\"64\" tileheight=\"64\"><properties>"
			+ "<property name=\"title\" value=\"" + title + "\"/><property name=\"author\" value=\"" + author + "\"/>"
			+ "<property name=\"gameMode\" value=\"custom\"/></properties></map>";
	}

	// Frames pass while the answers from the listener come in (the stand-in's WWW fetches on a background task).
	static void Until(Func<bool> done)
	{
		// At most 500 steps, each followed by 10 ms of sleep; the final assertion fails the test
		// if the condition never became true.
		for (int i = 0; i < 500 && !done(); i++)
		{
			UnityHost.Step();
			Thread.Sleep(10);
		}
		Assert.True(done());
	}

	// A plain HTTP server on 127.0.0.1: the body for each known path, else 404.
	static void Serve(TcpListener listener, Dictionary<string, string> bodies)
	{
		try
		{
			while (true)
			{
				// Each connection carries one request: the path is the second space-separated word
				// of the request line, headers are skipped up to the blank line, and the
				// connection closes after the answer.
				using (TcpClient client = listener.AcceptTcpClient())
				using (NetworkStream stream = client.GetStream())
				{
					StreamReader reader = new StreamReader(stream);
					string path = reader.ReadLine().Split(' ')[1];
					while (!string.IsNullOrEmpty(reader.ReadLine())) { }
					string body;
					bool found = bodies.TryGetValue(path, out body);
					// An unknown path has a null body, so the 404 is sent with Content-Length 0.
					byte[] bytes = Encoding.UTF8.GetBytes(body ?? "");
					byte[] head = Encoding.ASCII.GetBytes((found ? "HTTP/1.1 200 OK" : "HTTP/1.1 404 Not Found")
						+ "\r\nContent-Length: " + bytes.Length + "\r\nConnection: close\r\n\r\n");
					stream.Write(head, 0, head.Length);
					stream.Write(bytes, 0, bytes.Length);
				}
			}
		}
		catch (SocketException) { }
		catch (ObjectDisposedException) { }
	}
}
