/*
 * Each test drives the Game scene without a screen. It puts a level on the state machine, starts
 * the scene through GameHarness and runs scripted steps: frames, keys, clicks, pad presses and
 * trigger messages. It then reads TextMeshPro texts, UISprite names and object presence by scene
 * path. xUnit builds a new instance per test, so the constructor and Dispose wrap each test with
 * its own temporary folder and captured console, which NoErrors scans at the end. The Play
 * overload taking a mode writes a small map101.tmx into that folder so a test places exactly the
 * objects it needs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using InControl;
using TMPro;
using UnityEngine;
using Xunit;

// The Game scene's GUI (HUD, mission, finish and deathmatch overlays, pause, scene transitions), played
// through keys, clicks, frames and the contacts the host sends.
public class GameGuiTests : IDisposable
{
	/// <summary>
	/// Collects everything written to the console after setup; NoErrors reads it once the steps are
	/// done.
	/// </summary>
	readonly StringWriter output = new StringWriter();
	/// <summary>
	/// The real console writer, kept so Dispose can put it back.
	/// </summary>
	readonly TextWriter stdout = Console.Out;
	/// <summary>
	/// A new GUID per test instance keeps the data path and the written maps apart from other
	/// tests; Dispose deletes the folder with all its contents.
	/// </summary>
	readonly string folder = Path.Combine(Path.GetTempPath(), "obdavia-gui-" + Guid.NewGuid().ToString("N"));

	public GameGuiTests()
	{
		// A new run: the saved data that CCDataManager holds for the process starts empty.
		GameHarness.SetSavedData();
		Directory.CreateDirectory(folder);
		// The paths are set before the levels are first read (CCFilePath keeps the first ones).
		Environment.SetEnvironmentVariable("OBDAVIA_DATA", Path.Combine(folder, "data"));
		Program.Setup();
		// Capture starts after Program.Setup, so only output from the test's own steps is checked
		// by NoErrors.
		Console.SetOut(output);
	}

	public void Dispose()
	{
		Console.SetOut(stdout);
		UnityHost.Reset();
		Directory.Delete(folder, true);
	}

	/// <summary>
	/// The game manager instance whose paused flag, player list and deathmatch values the
	/// assertions read.
	/// </summary>
	static CCGameManager Game { get { return CCGameManager.GetInstance(); } }

	/// <summary>
	/// GetComponent on a null result from Find throws, so a GUI element missing at the path fails
	/// the test instead of yielding empty text.
	/// </summary>
	static string Text(string path) { return GameObject.Find(path).GetComponent<TextMeshPro>().text; }

	static string Sprite(string path) { return GameObject.Find(path).GetComponent<UISprite>().spriteName; }

	/// <summary>
	/// Visibility checks rest on this: with Unity's GameObject.Find, an inactive object is not
	/// found either.
	/// </summary>
	static bool Shown(string path) { return GameObject.Find(path) != null; }

	// The host's contact: the first player enters (or stays in) the named map object's trigger.
	static void Touch(string name, string message = "OnTriggerEnter2D")
	{
		// The first player's BoxCollider2D is the message argument, standing for the collider that
		// entered the trigger.
		GameObject.Find(name).SendMessage(message, Game.GetFirstPlayer().GetComponent<BoxCollider2D>());
	}

	void NoErrors()
	{
		// A captured line that begins with "Exception" or "Error" fails the test, whatever logged
		// it.
		Assert.DoesNotContain(output.ToString().Split('\n'), line => line.StartsWith("Exception") || line.StartsWith("Error"));
	}

	// Starts the Game scene on a level, as the world map does.
	CCLevelData Play(CCLevelData level)
	{
		// Set before the scene starts so the started scene plays this level.
		CCStateMachine.getInstance().map = level;
		GameHarness.Start("Game", Path.Combine(folder, "data"));
		// Sixty frames let the scene settle; the tests then expect it paused on the mission
		// overlay.
		GameHarness.Run("frames 60");
		return level;
	}

	// Level 101 read from a map of the test's own (same file name, so the same saved progress): a ground, the player's
	// spawn position and the named objects (type = name without its digits).
	CCLevelData Play(string mode, params string[] objects)
	{
		// A map of 20 by 10 tiles of 64 px (1280 by 640): a ground strip at y 576 spans the full
		// width, and the spawn at (128, 512) sits on it. A time of 120 gives the "Finish within
		// 120 seconds" mission.
		string xml = "<?xml version=\"1.0\"?><map version=\"1.0\" orientation=\"orthogonal\" width=\"20\" height=\"10\" tilewidth=\"64\" tileheight=\"64\">"
			+ "<properties><property name=\"gameMode\" value=\"" + mode + "\"/><property name=\"time\" value=\"120\"/>"
			+ "<property name=\"startDelay\" value=\"0\"/><property name=\"music\" value=\"MusicStoneage\"/></properties><tileset firstgid=\"1\" name=\"stoneage\" tilewidth=\"64\" tileheight=\"64\">"
			+ "<image source=\"../tilesets/stoneage.png\" width=\"64\" height=\"64\"/></tileset><objectgroup name=\"Collision\"><object x=\"0\" y=\"576\" width=\"1280\" height=\"64\"/>"
			+ "</objectgroup><objectgroup name=\"Objects\"><object name=\"PlayerSpawnPosition\" type=\"PlayerSpawnPosition\" x=\"128\" y=\"512\" width=\"64\" height=\"64\"/>";
		foreach (string o in objects)
			xml += "<object name=\"" + o + "\" type=\"" + o.TrimEnd('1', '2') + "\" x=\"256\" y=\"512\" width=\"64\" height=\"64\"/>";
		Directory.CreateDirectory(Path.Combine(folder, "story"));
		Directory.CreateDirectory(Path.Combine(folder, "tilesets"));
		// The map refers to "../tilesets/stoneage.png" from the story folder, so the image is
		// copied beside it, overwriting any earlier copy.
		File.Copy(Path.Combine(Application.streamingAssetsPath, "maps", "tilesets", "stoneage.png"), Path.Combine(folder, "tilesets", "stoneage.png"), true);
		File.WriteAllText(Path.Combine(folder, "story", "map101.tmx"), xml + "</objectgroup></map>");
		CCLevelData level = new CCLevelData("map101.tmx", folder + "/story/", 101, "StoneAge");
		// Level 102 follows, which the finish test checks after clicking FinishNextButton.
		level.SetNextLevel(CCLevelManagerData.GetLevelById(102));
		return Play(level);
	}

	[Fact]
	public void StartShowsMissionsThenHudAndOverlaysPauseAndResume()
	{
		// The title joins world and id, as "StoneAge-101".
		Play(CCLevelManagerData.GetLevelById(101));
		Assert.False(Shown("LoadingOverlay"));
		Assert.True(Game.paused);
		Assert.False(Shown("MainOverlay"));
		Assert.Equal("StoneAge-101", Text("MissionTitle"));

		// Resuming and waiting 100 frames shows the HUD with a single player.
		GameHarness.Run("click ResumeButton", "frames 100");
		Assert.False(Game.paused);
		Assert.True(Shown("MainOverlay"));
		Assert.Single(Game.playerList);

		// Escape toggles pause: the first press shows the missions tab and the second resumes.
		GameHarness.Run("key Escape", "frames 40");
		Assert.True(Game.paused);
		Assert.True(Shown("UI Root/MissionOverlay/Tabs/MissionsTab"));
		GameHarness.Run("key Escape", "frames 40");
		Assert.False(Game.paused);

		// Losing focus, sent to every object, pauses the game and hides the HUD just as Escape
		// does.
		UnityHost.SendToAll("OnApplicationFocus", false);
		GameHarness.Run("frames 40");
		Assert.True(Game.paused);
		Assert.False(Shown("MainOverlay"));
		NoErrors();
	}

	[Fact]
	public void TabKeysStepOverATabHiddenOnThisDevice()
	{
		CCStateMachine.getInstance().map = CCLevelManagerData.GetLevelById(101);
		// Started without Play's 60 frames so the second tab is made mobile-only before any frame
		// runs.
		GameHarness.Start("Game", Path.Combine(folder, "data"), 0);
		GameObject.Find("UI Root").transform.Find("MissionOverlay/Tabs").GetComponent<CCInfoTabManager>().fullTab[1].showIn = CCInfoTabEnum.MOBILE;
		// With the second tab hidden, Alpha2 is expected to land on the leaderboard tab, and
		// Alpha1 to go back to missions.
		GameHarness.Run("frames 60", "key Alpha2", "frames 2");
		Assert.True(Shown("UI Root/MissionOverlay/Tabs/LeaderboardTab"));
		GameHarness.Run("key Alpha1", "frames 2");
		Assert.True(Shown("UI Root/MissionOverlay/Tabs/MissionsTab"));
		NoErrors();
	}

	[Fact]
	public void AKeyReboundInThePauseOverlayMovesThePlayerAtOnce()
	{
		Play(CCLevelManagerData.GetLevelById(101));
		// From the pause overlay, three Alpha2 presses step to the tab holding the
		// KeyboardBindings rows.
		GameHarness.Run("click ResumeButton", "frames 100", "key Escape", "frames 40", "key Alpha2", "key Alpha2", "key Alpha2", "frames 10");
		// Single throws unless exactly one row carries this label, so a renamed or duplicated
		// action fails here.
		GameObject.Find("KeyboardBindings").GetComponentsInChildren<CCShowKeyBinding>().Single(r => r.descriptionLabel.text == "Jump [Submit]").SendMessage("OnClick");
		GameHarness.Run("frames 2", "key J", "key Escape", "frames 40");
		Rigidbody2D body = Game.GetFirstPlayer().GetComponent<Rigidbody2D>();
		// Velocity is zeroed so an upward speed after J can come only from the new binding.
		body.velocity = Vector2.zero;
		GameHarness.Run("key J");
		Assert.True(body.velocity.y > 0f);

		// A pad's press ends the keyboard rebinding with the popup, so a later key binds nothing.
		GameHarness.Run("key Escape", "frames 40", "key Alpha2", "key Alpha2", "key Alpha2", "frames 10", "attach Pad");
		CCShowKeyBinding jump = GameObject.Find("KeyboardBindings").GetComponentsInChildren<CCShowKeyBinding>().Single(r => r.descriptionLabel.text == "Jump [Submit]");
		jump.SendMessage("OnClick");
		GameHarness.Run("frames 2", "press Pad RightStickUp", "frames 2");
		Assert.False(jump.keyBindingOverview.bindingPopup.gameObject.activeSelf);
		GameHarness.Run("key K", "frames 2");
		// keyLabel lists the bound keys separated by ", "; K must not be among them.
		Assert.DoesNotContain("K", jump.keyLabel.text.Split(", "));
	}

	[Fact]
	public void MissionOverlayShowsEachMissionsTextProgressAndState()
	{
		Play("normal", "Coin1", "Coin2", "Trigger");
		GameHarness.Run("click ResumeButton", "frames 100");
		Touch("Coin1");
		GameHarness.Run("frames 5", "key Escape", "frames 40");
		// Expected exactly as the game formats it, including the double space in the coin text.
		Assert.Equal(new[] { "Finish within 120 seconds", "Collect  2 coins", "Don't take Damage!" },
			Enumerable.Range(0, 3).Select(i => Text("UI Root/MissionOverlay/Tabs/MissionsTab/Mission" + i + "/Text")));
		Assert.Equal("Collected: 1 ", Text("UI Root/MissionOverlay/Tabs/MissionsTab/Mission1/Progress"));
		Assert.Equal(new[] { "StarOff", "StarOff", "StarOff" },
			Enumerable.Range(0, 3).Select(i => Sprite("UI Root/MissionOverlay/Tabs/MissionsTab/Mission" + i + "/Star")));

		GameHarness.Run("click ResumeButton", "frames 100");
		Touch("Coin2");
		// The Stay message makes the trigger deal damage; after 100 frames the damage mission
		// shows 9 taken.
		Touch("Trigger", "OnTriggerStay2D");
		GameHarness.Run("frames 100", "key Escape", "frames 40");
		Assert.Equal("Collected: 2 ", Text("UI Root/MissionOverlay/Tabs/MissionsTab/Mission1/Progress"));
		Assert.Equal("Damage taken: 9 ", Text("UI Root/MissionOverlay/Tabs/MissionsTab/Mission2/Progress"));
		// Time is StarOff (not finished), coins StarOn (2 of 2), damage StarFail (damage was
		// taken).
		Assert.Equal(new[] { "StarOff", "StarOn", "StarFail" },
			Enumerable.Range(0, 3).Select(i => Sprite("UI Root/MissionOverlay/Tabs/MissionsTab/Mission" + i + "/Star")));
		NoErrors();
		// A damage mission that allows some damage: 9 taken is over a limit of 3, not over 10.
		Assert.Equal(("Take max. 3 damage", -1, 0), (CCMissionFactory.CreateMission("damageMax", "3").GetText(),
			CCMissionFactory.CreateMission("damageMax", "3").Evaluate(), CCMissionFactory.CreateMission("damageMax", "10").Evaluate()));
	}

	[Fact]
	public void HudShowsHealthCoinsTimeKeysAndHits()
	{
		Play("normal", "Coin1", "KeyStoneage1", "KeyStoneage2", "Trigger");
		GameHarness.Run("click ResumeButton", "frames 100");
		// The health bar shows full health at 218 px wide, and "/1" counts the map's single coin.
		Assert.Equal(218, GameObject.Find("HealthBar").GetComponent<UISprite>().width);
		Assert.Equal("0", Text("Coins"));
		Assert.Equal("/1", Text("CoinsMax"));
		Touch("Coin1");
		Touch("KeyStoneage1");
		Touch("KeyStoneage2");
		GameHarness.Run("frames 60");
		Assert.Equal("1", Text("Coins"));
		// Both stoneage keys show up as one item counted "x 2".
		Assert.Equal("x 2", GameObject.Find("UI Root/MainOverlay/ItemGrid/Stoneage/Label").GetComponent<UILabel>().text);
		Assert.Equal("0:02", Text("Time"));

		Touch("Trigger", "OnTriggerStay2D");
		GameHarness.Run("frames 10");
		Assert.True(GameObject.Find("HitOverlay").GetComponent<UIPanel>().alpha > 0f);
		// The damage empties the health bar: it is disabled at once and has width 0 after the
		// flash fades.
		Assert.False(GameObject.Find("HealthBar").GetComponent<UISprite>().enabled);
		GameHarness.Run("frames 30");
		Assert.Equal(0f, GameObject.Find("HitOverlay").GetComponent<UIPanel>().alpha);
		Assert.Equal(0, GameObject.Find("HealthBar").GetComponent<UISprite>().width);
		NoErrors();
	}

	[Fact]
	public void FinishSavesCountsUpLightsStarsAndDiamondThenStartsTheNextLevel()
	{
		CCLevelData level = Play("normal", "Coin1", "Diamond", "Finish");
		GameHarness.Run("click ResumeButton", "frames 100");
		Touch("Coin1");
		Touch("Diamond");
		GameHarness.Run("frames 100");
		Touch("Finish");
		GameHarness.Run("frames 5");
		// The level's hash keys the saved progress; the following checks read back what finishing
		// stored.
		string hash = level.GetHash();
		Assert.True(CCDataManager.LoadMapCompleted(hash));
		Assert.All(Enumerable.Range(0, 3), i => Assert.True(CCDataManager.LoadMissionCompleted(hash, i)));
		Assert.Equal(1, CCDataManager.LoadMaxCollectedCoins(hash));
		Assert.True(CCDataManager.LoadDiamondCollected(hash));
		float best = CCDataManager.LoadMinRequiredTime(hash);
		Assert.InRange(best, 3f, 4f);
		Assert.Equal("StoneAge-101", Text("FinishTitle"));
		Assert.True(Game.paused);

		// Two hundred frames let the finish counters count up to their final values.
		GameHarness.Run("frames 200");
		Assert.Equal(new[] { " 0 kills", " 0 deaths", " 1 coin" }, new[] { Text("KillCounter"), Text("DeathCounter"), Text("CoinCounter") });
		// A best time of 3.456 s is shown as "0:03.45 s": (int)3.456 is 3, and (int)345.6 % 100 is
		// 45.
		string time = string.Format("0:{0:00}.{1:00} s", (int)best, (int)(best * 100) % 100);
		Assert.Equal(new[] { time, time }, new[] { Text("TimeCounter"), Text("BestTimeCounter") });
		Assert.Equal(new[] { "StarOn", "StarOn", "StarOn", "DiamondOn" }, new[] { Sprite("Star1"), Sprite("Star2"), Sprite("Star3"), Sprite("Diamond") });

		GameHarness.Run("click FinishNextButton", "frames 30");
		// The next button first fades out; the scene reloads as Game with level 102 only after
		// more frames.
		Assert.True(Shown("_TRANSITION_MANAGER/FadeOut"));
		GameHarness.Run("frames 60");
		Assert.Equal(102, CCStateMachine.getInstance().map.GetGlobalId());
		Assert.Equal("Game", Application.loadedLevelName);
		Assert.True(Shown("_TRANSITION_MANAGER/FadeIn"));
		NoErrors();
	}

	[Fact]
	public void DeathmatchEndsAtTheKillLimitOrTimeWithScoresSortedByKills()
	{
		Play("deathmatch");
		Assert.Equal("0:58", Text("Time"));
		Assert.Equal(5, Game.deathmatchKills);

		// Saved before the next Play, so that round ends at one kill or 30 seconds ("0:28" after
		// the join frames).
		CCDataManager.SaveSetting("mp_kills", 1);
		CCDataManager.SaveSetting("mp_time", 30);
		Play("deathmatch");
		InputDevice pad = new InputDevice("Pad", "Pad meta");
		InputManager.HostAttachDevice(pad);
		// The pad holds Action1 for two frames and then releases it, which the test expects to add
		// a second player.
		pad.HostSetControl(InputControlType.Action1, 1f);
		GameHarness.Run("frames 2");
		pad.HostSetControl(InputControlType.Action1, 0f);
		GameHarness.Run("frames 20");
		Assert.Equal(2, Game.playerList.Count);
		Assert.Equal("0:28", Text("Time"));
		Assert.True(Shown("DeathmatchPanel"));

		// The second player's bullet kills the first.
		Game.playerList[0].Hit(9, Vector2.zero, Vector2.zero, Game.playerList[1].gameObject);
		GameHarness.Run("frames 5");
		// One kill reaches the limit of 1, so the round ends paused and the score grid is built.
		Assert.Equal("1", Text("UI Root/DeathmatchManager/DeathmatchPanel/PlayerHud2/Kills"));
		Assert.True(Game.paused);
		Transform grid = GameObject.Find("ScoreGrid").transform;
		Assert.Equal(2, grid.childCount);
		string[] fields = { "Placing", "PlayerName", "Kills", "Deaths" };
		// Rows come sorted by kills, so Player 2 with one kill is placed #1.
		Assert.Equal(new[] { "#1", "Player 2", "1 Kills", "0 Deaths", "#2", "Player 1", "0 Kills", "1 Deaths" },
			Enumerable.Range(0, 2).SelectMany(i => fields.Select(n => grid.GetChild(i).Find(n).GetComponent<TextMeshPro>().text)));

		// A limit of one second ends the round by time within Play's 60 frames.
		CCDataManager.SaveSetting("mp_time", 1);
		Play("deathmatch");
		Assert.True(Game.paused);
		Assert.True(Shown("UI Root/MultiplayerFinishOverlay/Tabs/ScoreTab"));
		NoErrors();
	}

	[Fact]
	public void TransitionsFadeOutThenLoadTheSceneWhichFadesIn()
	{
		Play(CCLevelManagerData.GetLevelById(101));
		// The click starts the fade-out, but the scene stays Game until frames pass.
		GameHarness.Run("click MissionWorldMapButton");
		Assert.True(Shown("_TRANSITION_MANAGER/FadeOut"));
		Assert.Equal("Game", Application.loadedLevelName);
		GameHarness.Run("frames 60");
		Assert.Equal("WorldMap", Application.loadedLevelName);
		Assert.True(Shown("_TRANSITION_MANAGER/FadeIn"));

		foreach (string[] load in new[] { new[] { "LoadStartMenu", "StartMenu" }, new[] { "LoadGame", "Game" }, new[] { "LoadLevelSelect", "WorldMap" },
			new[] { "LoadWorldSelect", "WorldMap" }, new[] { "LoadStory", "Story" }, new[] { "LoadSkinSelect", "SkinSelect" }, new[] { "LoadCustomMaps", "CustomMaps" } })
		{
			string before = Application.loadedLevelName;
			// Each load method is called by name through reflection; after one frame the scene is
			// unchanged, and after 60 it is the target with a fade-in shown.
			typeof(TransitionManager).GetMethod(load[0]).Invoke(TransitionManager.GetInstance(), null);
			GameHarness.Run("frames 1");
			Assert.Equal(before, Application.loadedLevelName);
			GameHarness.Run("frames 60");
			Assert.Equal(load[1], Application.loadedLevelName);
			Assert.True(Shown("_TRANSITION_MANAGER/FadeIn"));
		}

		// A level whose map file cannot be read leads back to the world map.
		Play(new CCLevelData("missing.tmx", folder + "/story/", 101, "StoneAge"));
		GameHarness.Run("frames 60");
		Assert.Equal("WorldMap", Application.loadedLevelName);
	}
}
