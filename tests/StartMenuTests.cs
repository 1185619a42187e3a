/*
 * Drives the start menu scene through GameHarness commands (clicks, key presses and frame steps)
 * and checks the scene objects, the settings saved through CCDataManager, and the captured log.
 * Each test first calls StartMenu, which starts the scene and can switch the platform, reloading
 * the scene so platform-dependent items are rebuilt, and then takes a fresh log capture. The
 * constructor empties the saved data and Dispose resets UnityHost, so each test begins from empty
 * saved data and a reset host. Persistence checks pass the folder returned by the first StartMenu
 * call into a later one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using InControl;
using TMPro;
using UnityEngine;
using Xunit;

// The start menu, its overlays, settings and bindings, played through clicks, keys and frames.
public class StartMenuTests : IDisposable
{
	/// <summary>
	/// Holds the capture from the latest StartMenu call; assertions read it after later Run calls,
	/// so lines keep arriving in the list CaptureLog returned.
	/// </summary>
	List<string> log = new List<string>();

	public StartMenuTests()
	{
		// A new run: the saved data that CCDataManager holds for the process starts empty.
		GameHarness.SetSavedData();
	}

	public void Dispose() { UnityHost.Reset(); }

	/// <summary>
	/// A null dataFolder lets GameHarness.Start choose one; passing a returned folder back starts
	/// another run on the same saved data. After a platform switch the scene is loaded again and
	/// stepped five frames, so items chosen for the platform at load reflect the new one.
	/// </summary>
	string StartMenu(string dataFolder = null, RuntimePlatform? platform = null)
	{
		dataFolder = GameHarness.Start("StartMenu", dataFolder);
		if (platform != null)
		{
			UnityHost.SetPlatform(platform.Value);
			Application.LoadLevel("StartMenu");
			UnityHost.Step(5);
		}
		log = GameHarness.CaptureLog();
		return dataFolder;
	}

	/// <summary>
	/// GameHarness.Find returns null for a missing object, so this throws instead of returning a
	/// value when the label is absent.
	/// </summary>
	static string Text(string name) { return GameObject.Find(name).GetComponent<TextMeshPro>().text; }

	/// <summary>
	/// GameObject.Find only finds active objects, so this is false both for hidden and for missing
	/// objects.
	/// </summary>
	static bool Shown(string name) { return GameObject.Find(name) != null; }

	[Fact]
	public void PanelsOpenOnTheirFirstTabAndCloseLinksOpenAndExitQuits()
	{
		StartMenu();
		// Each triple is the button that opens a panel, the tab expected to show first, and the
		// button that closes it; 30 frames let the panel transition finish.
		foreach (string[] panel in new[] { new[] { "Settings", "SettingsTab", "CloseSettings" },
			new[] { "Multiplayer", "SettingsTab", "CloseMultiplayer" }, new[] { "Workshop", "WorkshopTab", "CloseWorkshop" } })
		{
			GameHarness.Run("click " + panel[0], "frames 30");
			Assert.False(Shown("MainMenu"));
			Assert.True(Shown(panel[1]));
			GameHarness.Run("click " + panel[2], "frames 30");
			Assert.True(Shown("MainMenu"));
		}
		// Workshop is opened before WorkshopHelp because that button only shows inside the
		// workshop panel; Exit logs a quit, and the clicks after it still run.
		GameHarness.Run("click Facebook", "click Twitter", "click Greenlight", "click Exit", "click Workshop", "frames 30", "click WorkshopHelp");
		// Only URL and quit lines are kept, in click order, so the expected list follows the click
		// sequence above.
		Assert.Equal(new[] { "OpenURL https://www.facebook.com/ExampleGameApp", "OpenURL https://twitter.com/examplegameapp",
			"OpenURL http://steamcommunity.com/sharedfiles/filedetails/?id=000000000", "Application.Quit", "OpenURL http://workshop.game.example/" },
			log.Where(line => line.StartsWith("OpenURL") || line == "Application.Quit"));
		Assert.DoesNotContain(log, line => line.StartsWith("Exception") || line.StartsWith("Error"));

		// On XboxOne the Exit button is not shown.
		StartMenu(null, RuntimePlatform.XboxOne);
		Assert.False(Shown("Exit"));
		StartMenu(null, RuntimePlatform.Android);
		// The counters are read before the clicks, so each click must add exactly one, whatever
		// earlier tests left behind.
		int achievements = GooglePlayManager.Instance.achievementsUIShown, boards = GooglePlayManager.Instance.leaderBoardsUIShown;
		GameHarness.Run("click AchievementsButton", "click LeaderboardsButton");
		Assert.Equal(achievements + 1, GooglePlayManager.Instance.achievementsUIShown);
		Assert.Equal(boards + 1, GooglePlayManager.Instance.leaderBoardsUIShown);
	}

	[Fact]
	public void ArrowsMoveConfirmClicksTabsFollowClicksAndTabKeysAndBackCloses()
	{
		StartMenu();
		// Two steps down and one up is a net step of one down from the first selection, which
		// lands on Story.
		GameHarness.Run("key DownArrow", "key DownArrow", "key UpArrow");
		Assert.Equal("Story", UICamera.selectedObject.name);
		// Four more steps down from Story reach Settings; Return confirms it like a click.
		GameHarness.Run("key DownArrow", "key DownArrow", "key DownArrow", "key DownArrow", "key Return", "frames 30");
		Assert.False(Shown("MainMenu"));
		Assert.True(Shown("SettingsTab"));
		// The third tab item is clicked directly through its OnClick message.
		GameObject.Find("UI Root/SettingsOverlay/Tabs/TabItems").transform.GetChild(2).SendMessage("OnClick");
		UnityHost.Step();
		Assert.True(Shown("KeyboardTab"));
		Assert.False(Shown("SettingsTab"));
		// Alpha2 steps one tab forward, from keyboard to gamepad; two Alpha1 presses step two tabs
		// back, to Info.
		GameHarness.Run("key Alpha2");
		Assert.True(Shown("GamepadTab"));
		GameHarness.Run("key Alpha1", "key Alpha1");
		Assert.True(Shown("InfoTab"));
		GameHarness.Run("key Escape", "frames 30");
		Assert.True(Shown("MainMenu"));
	}

	[Fact]
	public void VolumesStepDownInTenthsWrapToFullAndApply()
	{
		// Each click lowers the volume by a tenth: three clicks take 100% to 70%, seven more reach
		// 0%, and one more wraps to 100%. The sound volume is saved as well as applied.
		StartMenu();
		GameHarness.Run("click Settings", "frames 30");
		Assert.Equal("100%", Text("MusicVolumeLabel"));
		GameHarness.Run("click MusicVolume", "click MusicVolume", "click MusicVolume");
		Assert.Equal("70%", Text("MusicVolumeLabel"));
		Assert.Equal(0.7f, SoundManager.musicVolume);
		for (int i = 0; i < 7; i++) GameHarness.Run("click MusicVolume");
		Assert.Equal("0%", Text("MusicVolumeLabel"));
		GameHarness.Run("click MusicVolume", "click SoundVolume", "click SoundVolume");
		Assert.Equal("100%", Text("MusicVolumeLabel"));
		Assert.Equal("80%", Text("SoundVolumeLabel"));
		Assert.Equal(0.8f, SoundManager.sfxVolume);
		Assert.Equal(0.8f, CCDataManager.LoadSoundVolumeSettings());
	}

	[Fact]
	public void FirstRunTakesTheLargestResolutionInFullScreenAndTheButtonStepsOnFromIt()
	{
		// With nothing saved, the first run picks 1920x1080 in full screen and saves both; two
		// steps of the button from there give 1024x768.
		string data = StartMenu();
		Assert.Equal("1920x1080", CCDataManager.LoadResolutionSettings());
		Assert.True(CCDataManager.LoadFullScreenSettings());
		GameHarness.Run("click Settings", "frames 30");
		Assert.Equal("1920x1080", Text("ResolutionLabel"));
		GameHarness.Run("click Resolution", "click Resolution");
		Assert.Equal("1024x768", Text("ResolutionLabel"));
		// The width is still 1920 until CloseSettings applies and saves the chosen resolution.
		Assert.Equal(1920, Screen.width);
		GameHarness.Run("click CloseSettings");
		Assert.Equal(1024, Screen.width);
		Assert.Equal("1024x768", CCDataManager.LoadResolutionSettings());

		// Three clicks of FullScreen: off (sprite and screen), on again (screen and saved), then
		// off, which is saved.
		GameHarness.Run("frames 30", "click Settings", "frames 30", "click FullScreen");
		Assert.Equal("btn_check_off", GameObject.Find("FullScreen").GetComponent<UISprite>().spriteName);
		Assert.False(Screen.fullScreen);
		GameHarness.Run("click FullScreen");
		Assert.True(Screen.fullScreen && CCDataManager.LoadFullScreenSettings());
		GameHarness.Run("click FullScreen");
		// Re-running CCDataManager's static initialiser makes its statics start as in a new
		// process; full screen is then forced on so the restart must apply the saved off state.
		typeof(CCDataManager).TypeInitializer.Invoke(null, null);
		Screen.fullScreen = true;
		StartMenu(data);
		Assert.False(Screen.fullScreen);
	}

	[Fact]
	public void MultiplayerSwitchersStepThroughTheirOptionsAndSave()
	{
		// One MpTime click moves 60 to 120; four MpKills clicks end at 5; both are saved under
		// their setting keys.
		StartMenu();
		GameHarness.Run("click Multiplayer", "frames 30");
		Assert.Equal("60", Text("MpTime"));
		GameHarness.Run("click MpTime", "click MpKills", "click MpKills", "click MpKills", "click MpKills");
		Assert.Equal("120", Text("MpTime"));
		Assert.Equal("5", Text("MpKills"));
		Assert.Equal(120, CCDataManager.LoadSetting("mp_time"));
		Assert.Equal(5, CCDataManager.LoadSetting("mp_kills"));
	}

	static CCShowKeyBinding Row(string grid, string action)
	{
		// Single throws on zero or several matches, so the test fails if an action label is
		// missing or shown twice.
		return GameObject.Find(grid).GetComponentsInChildren<CCShowKeyBinding>().Single(r => r.descriptionLabel.text == action);
	}

	[Fact]
	public void KeyAndPadBindingsListenSaveAbortResetAndStayForTheNextRun()
	{
		string data = StartMenu();
		// From the first settings tab, two Alpha2 presses reach the keyboard bindings tab.
		GameHarness.Run("click Settings", "frames 30", "key Alpha2", "key Alpha2");
		Assert.Equal("Space", Row("KeyboardBindings", "Jump [Submit]").keyLabel.text);
		// Clicking a row opens the listening popup with the action's name; the next key is bound
		// and closes the popup.
		Row("KeyboardBindings", "Jump [Submit]").SendMessage("OnClick");
		Assert.Equal("Jump [Submit]", Text("KeyboardBindingAction"));
		GameHarness.Run("key J");
		Assert.False(Shown("KeyboardBindingPopup"));
		Assert.Equal("J", Row("KeyboardBindings", "Jump [Submit]").keyLabel.text);
		Row("KeyboardBindings", "Fire [Submit]").SendMessage("OnClick");
		// Escape ends listening without a change, so the K that follows is not bound and Fire
		// keeps Q.
		GameHarness.Run("key Escape", "key K");
		Assert.Equal("Q", Row("KeyboardBindings", "Fire [Submit]").keyLabel.text);

		// A device attached through the host makes the gamepad tab, reached with Alpha2, take pad
		// input.
		InputDevice pad = new InputDevice("Pad", "pad");
		InputManager.HostAttachDevice(pad);
		GameHarness.Run("key Alpha2");
		Row("GamepadBindings", "Jump [Submit]").SendMessage("OnClick");
		// One frame after the click lets listening begin; the trigger is then held two frames and
		// released two frames, after which its name is the binding.
		UnityHost.Step();
		pad.HostSetControl(InputControlType.RightTrigger, 1f);
		UnityHost.Step(2);
		pad.HostSetControl(InputControlType.RightTrigger, 0f);
		UnityHost.Step(2);
		Assert.Equal("Right Trigger", Row("GamepadBindings", "Jump [Submit]").keyLabel.text);

		// A run on the same folder still shows J, and the reset button returns Jump to Space.
		StartMenu(data);
		GameHarness.Run("click Settings", "frames 30", "key Alpha2", "key Alpha2");
		Assert.Equal("J", Row("KeyboardBindings", "Jump [Submit]").keyLabel.text);
		GameHarness.Run("click ResetKeyboardBindings");
		Assert.Equal("Space", Row("KeyboardBindings", "Jump [Submit]").keyLabel.text);
	}

	[Fact]
	public void PerPlatformItemsPopupsAndSmallScripts()
	{
		// On the default platform the frame rate target is 60 and the achievements button is
		// hidden.
		StartMenu();
		Assert.Equal(60, Application.targetFrameRate);
		Assert.False(Shown("AchievementsButton"));
		// GetComponentsInChildren includes the Heroes transform itself, whose name also starts
		// with Hero, so it is excluded to count exactly one hero.
		Assert.Single(GameObject.Find("Heroes").GetComponentsInChildren<Transform>().Where(t => t.name.StartsWith("Hero") && t.name != "Heroes"));
		Color before = GameObject.Find("Logo").GetComponent<Renderer>().material.color;
		// After 50 frames the logo colour has changed; Credits hides the main menu and opens the
		// credits popup, where Toggle sets the on sprite.
		GameHarness.Run("frames 50", "click Credits");
		Assert.NotEqual(before, GameObject.Find("Logo").GetComponent<Renderer>().material.color);
		Assert.False(Shown("MainMenu"));
		GameHarness.Run("click Toggle");
		Assert.Equal("btn_on", GameObject.Find("Toggle").GetComponent<UIButton>().normalSprite);
		GameHarness.Run("click ClosePopup", "click Settings", "frames 30", "key Alpha2");
		Assert.False(Shown("CreditsWindow"));
		Assert.True(Shown("Version") && Shown("ControllerHelp") && !Shown("TouchHelp"));

		// On Android the achievements button shows, resolution and full screen are absent, and
		// Escape on the main menu quits.
		StartMenu(null, RuntimePlatform.Android);
		Assert.True(Shown("AchievementsButton"));
		GameHarness.Run("click Settings", "frames 30");
		Assert.False(Shown("Resolution") || Shown("FullScreen"));
		GameHarness.Run("key Escape");
		Assert.Contains("Application.Quit", log);
	}

	[Fact]
	public void DeathmatchHudShowsOnlyInDeathmatchMode()
	{
		StartMenu();
		// Play, then Return on the world map, loads the Game scene.
		GameHarness.Run("click Play", "frames 60", "key Return", "frames 120");
		Assert.Equal("Game", Application.loadedLevelName);
		Assert.False(Shown("DeathmatchPanel"));
		// One frame after the mode is set is enough for the panel to show, so the HUD picks up the
		// mode while running.
		CCGameManager.GetInstance().gameMode = CCGameManager.GameMode.DEATHMATCH;
		UnityHost.Step();
		Assert.True(Shown("DeathmatchPanel"));
	}
}
