/*
 * Builds the start menu scene in one pass: transition and input objects, then the UI root's camera
 * with its frame, lock and screen components, then the main menu, credits popup, decoration and
 * three overlays. CCStartMenuManager is created inactive and stays so while its fields (menu, exit
 * button, panels, resolution settings, info overlay providers) are filled in, and is activated
 * only at the end. Buttons come from MenuButton, which returns the key navigation component; each
 * click is an EventDelegate that names a method on the manager, the transition manager or the
 * component added to that button.
 */
using UnityEngine;
using TMPro;

public static partial class Scenes
{
	// The start menu: the main menu's buttons (each named so a user can click it), the settings, multiplayer and
	// workshop overlays with their tabs, the settings widgets, the menu camera and the screen setup.
	static void BuildStartMenu()
	{
		TransitionManager transition = AddTransitionManager();
		AddInControl();
		GameObject cam = AddUiRoot("Camera");
		// The UI root is taken as the camera's parent, so every menu object below hangs under the
		// same root as the camera.
		GameObject root = cam.transform.parent.gameObject;
		// Both camera components are fetched once here and handed to each BindingOverview further
		// down.
		UICamera uiCamera = cam.GetComponent<UICamera>();
		CustomInputCamera inputCamera = cam.GetComponent<CustomInputCamera>();
		cam.AddComponent<CCFramerateFix>();
		cam.AddComponent<CameraLock>();
		new GameObject("Sun").AddComponent<DayNightCycle>();
		cam.AddComponent<CCScreenSetup>();
		if (Application.platform == RuntimePlatform.Android) cam.AddComponent<ExitOnBack>();

		// Kept inactive so the manager's Unity callbacks do not run before its references are
		// assigned; it is switched on at the end of this method.
		GameObject managerGo = Child(root, "_START_MENU_MANAGER");
		managerGo.SetActive(false);
		CCStartMenuManager manager = managerGo.AddComponent<CCStartMenuManager>();
		manager.unityAdsManager = AddUnityAdsManager(managerGo);

		// The main menu; the links and social buttons sit in a grid shown per platform.
		GameObject menu = manager.mainMenu = Child(root, "MainMenu");
		// The grid stacks the menu's buttons in one column.
		UIGrid menuGrid = menu.AddComponent<UIGrid>();
		menuGrid.arrangement = UIGrid.Arrangement.Vertical;
		// Play starts with key focus, so a pad or keyboard user lands on it first.
		MenuButton(menu, "Play", new EventDelegate(transition, "LoadWorldMap")).startsSelected = true;
		MenuButton(menu, "Story", new EventDelegate(transition, "LoadStory"));
		MenuButton(menu, "CustomMaps", new EventDelegate(transition, "LoadCustomMaps"));
		MenuButton(menu, "Multiplayer", new EventDelegate(manager, "OpenMultiplayer"));
		MenuButton(menu, "Workshop", new EventDelegate(manager, "OpenWorkshop"));
		MenuButton(menu, "Settings", new EventDelegate(manager, "OpenSettings"));
		// The manager is given the button's GameObject, not the UIKeyNavigation that MenuButton
		// returns.
		manager.exitButton = MenuButton(menu, "Exit", new EventDelegate(manager, "ExitGame")).gameObject;
		GameObject links = Child(menu, "Links");
		// Each link is paired with where it shows: Facebook, Twitter and Greenlight use BOTH,
		// achievements and leaderboards use ANDROID only.
		CCSelectedMobileGridItems linkGrid = links.AddComponent<CCSelectedMobileGridItems>();
		linkGrid.additionalInfoPanel = new[] {
			MobileItem(MenuButton(links, "Facebook", new EventDelegate(manager, "OpenFacebook")), CCMobileEnum.BOTH),
			MobileItem(MenuButton(links, "Twitter", new EventDelegate(manager, "OpenTwitter")), CCMobileEnum.BOTH),
			MobileItem(MenuButton(links, "Greenlight", new EventDelegate(manager, "OpenGreenlight")), CCMobileEnum.BOTH),
			MobileItem(MenuButton(links, "AchievementsButton", new EventDelegate(manager, "ShowAchievementUi")), CCMobileEnum.ANDROID),
			MobileItem(MenuButton(links, "LeaderboardsButton", new EventDelegate(manager, "ShowLeaderboardstUi")), CCMobileEnum.ANDROID) };

		// The credits popup over the main menu's buttons.
		GameObject popup = Child(root, "Popup");
		GameObject credits = Child(popup, "CreditsWindow");
		// The window is created under the popup before the popup is hidden, so the credits start
		// hidden with it.
		popup.SetActive(false);
		// MenuButton gets no click here because the delegate's target, the PopupButton, only
		// exists once it is added; the click is wired on the next line.
		PopupButton popupButton = MenuButton(menu, "Credits", null).gameObject.AddComponent<PopupButton>();
		popupButton.GetComponent<UIButton>().onClick.Add(new EventDelegate(popupButton, "OnButtonPress"));
		popupButton.popup = popup;
		popupButton.windowContent = credits;
		// Opening and closing both point at the main menu as the buttons panel, so the two sides
		// act on the same object.
		popupButton.buttonsPanel = menu;
		ClosePopupButton close = MenuButton(credits, "ClosePopup", null).gameObject.AddComponent<ClosePopupButton>();
		close.GetComponent<UIButton>().onClick.Add(new EventDelegate(close, "OnButtonPress"));
		close.popup = popup;
		close.windowContents = new[] { credits };
		close.buttonsPanel = menu;
		ToggleButton toggle = MenuButton(credits, "Toggle", null).gameObject.AddComponent<ToggleButton>();
		toggle.GetComponent<UIButton>().onClick.Add(new EventDelegate(toggle, "OnButtonPress"));

		// Decoration: a logo pulsing in colour, and one of the heroes shown at random.
		UpdateColor logo = Child(root, "Logo").AddComponent<UpdateColor>();
		// The logo lerps from white to yellow at speed 1 on its own SpriteRenderer.
		logo.gameObject.AddComponent<SpriteRenderer>();
		logo.initialColor = Color.white;
		logo.targetColor = Color.yellow;
		logo.colorLerpSpeed = 1f;
		GameObject heroes = Child(root, "Heroes");
		// The loop makes Hero1, Hero2 and Hero3, all inactive before the random activator is added
		// to their parent.
		for (int i = 1; i <= 3; i++) Child(heroes, "Hero" + i).SetActive(false);
		heroes.AddComponent<CCRandomChildActivator>();

		// Settings: volumes, resolution and full screen (desktop only), the info panels per platform, key and pad bindings.
		UIPanel[] tabs;
		GameObject buttons;
		// The uses below read tabs in the order the names are passed: 0 Settings, 1 Info, 2
		// Keyboard, 3 Gamepad.
		manager.optionPanel = GuiOverlay(root, "SettingsOverlay", out tabs, out buttons, "Settings", "Info", "Keyboard", "Gamepad");
		MenuButton(buttons, "CloseSettings", new EventDelegate(manager, "CloseSettings"));
		GameObject settings = tabs[0].gameObject;
		CCSettingsGrid settingsGrid = settings.AddComponent<CCSettingsGrid>();
		// The settings grid and the UIGrid it arranges share one object.
		settingsGrid.settingsItemsGrid = settings.AddComponent<UIGrid>();
		// Each volume setting is a menu button whose click calls NextVolume on the component added
		// to it; its label starts empty.
		CCMusicVolumeSettings music = MenuButton(settings, "MusicVolume", null).gameObject.AddComponent<CCMusicVolumeSettings>();
		music.GetComponent<UIButton>().onClick.Add(new EventDelegate(music, "NextVolume"));
		music.musicVolumeLabel = GuiText(music.gameObject, "MusicVolumeLabel", "");
		CCSoundVolumeSettings sound = MenuButton(settings, "SoundVolume", null).gameObject.AddComponent<CCSoundVolumeSettings>();
		sound.GetComponent<UIButton>().onClick.Add(new EventDelegate(sound, "NextVolume"));
		sound.soundVolumeLabel = GuiText(sound.gameObject, "SoundVolumeLabel", "");
		CCResolutionSettings resolution = MenuButton(settings, "Resolution", null).gameObject.AddComponent<CCResolutionSettings>();
		resolution.GetComponent<UIButton>().onClick.Add(new EventDelegate(resolution, "NextResolution"));
		resolution.resolutionLabel = GuiText(resolution.gameObject, "ResolutionLabel", "");
		// The resolution item goes to both the manager and the settings grid; full screen goes
		// only to the grid.
		manager.resolutionSettings = resolution;
		settingsGrid.resolutionSettingsItem = resolution.gameObject;
		CCFullScreenSettings fullScreen = MenuButton(settings, "FullScreen", null).gameObject.AddComponent<CCFullScreenSettings>();
		fullScreen.GetComponent<UIButton>().onClick.Add(new EventDelegate(fullScreen, "Toggle"));
		// The toggle's sprite is the UISprite that MenuButton already put on the button.
		fullScreen.toggle = fullScreen.GetComponent<UISprite>();
		settingsGrid.fullScreenSettingsItem = fullScreen.gameObject;
		CCSelectedGridItems info = tabs[1].gameObject.AddComponent<CCSelectedGridItems>();
		// Version uses ALWAYS, touch help MOBILE and controller help CONSOLE.
		info.additionalInfoPanel = new[] {
			InfoItem(tabs[1].gameObject, "Version", CCInfoTabEnum.ALWAYS),
			InfoItem(tabs[1].gameObject, "TouchHelp", CCInfoTabEnum.MOBILE),
			InfoItem(tabs[1].gameObject, "ControllerHelp", CCInfoTabEnum.CONSOLE) };
		// The flag is true for the keyboard tab and false for the gamepad tab; both share the same
		// cameras.
		BindingOverview(tabs[2].gameObject, "Keyboard", true, uiCamera, inputCamera);
		BindingOverview(tabs[3].gameObject, "Gamepad", false, uiCamera, inputCamera);

		// Multiplayer: the deathmatch round's time and kill limit.
		manager.multiplayerPanel = GuiOverlay(root, "MultiplayerOverlay", out tabs, out buttons, "Settings");
		MenuButton(buttons, "CloseMultiplayer", new EventDelegate(manager, "CloseMultiplayer"));
		// Each switcher cycles four values under its setting key: 60, 120, 180, 300 for mp_time
		// and 5, 10, 15, 20 for mp_kills.
		Switcher(tabs[0].gameObject, "MpTime", "mp_time", 60, 120, 180, 300);
		Switcher(tabs[0].gameObject, "MpKills", "mp_kills", 5, 10, 15, 20);

		// Workshop: where custom maps come from.
		manager.workshopPanel = GuiOverlay(root, "WorkshopOverlay", out tabs, out buttons, "Workshop");
		MenuButton(buttons, "CloseWorkshop", new EventDelegate(manager, "CloseWorkshop"));
		MenuButton(tabs[0].gameObject, "WorkshopHelp", new EventDelegate(manager, "OpenWorkshopHelp"));

		// Reads infoOverlay from all three overlay panels, so it must come after every GuiOverlay
		// call.
		manager.infoOverlayProviders = new[] { manager.optionPanel.infoOverlay, manager.multiplayerPanel.infoOverlay, manager.workshopPanel.infoOverlay };
		// The manager's callbacks now run with every field set.
		managerGo.SetActive(true);
	}

	// A main-menu button: sprite, collider, key navigation and its click.
	static UIKeyNavigation MenuButton(GameObject parent, string name, EventDelegate onClick)
	{
		// Every button gets a sprite, a 2D collider, a UIButton and key navigation; callers reach
		// the others through GetComponent or gameObject.
		GameObject go = Child(parent, name);
		go.AddComponent<UISprite>();
		go.AddComponent<BoxCollider2D>();
		UIButton button = go.AddComponent<UIButton>();
		// A null onClick adds no handler, leaving the caller to add one aimed at a component added
		// later.
		if (onClick != null) button.onClick.Add(onClick);
		return go.AddComponent<UIKeyNavigation>();
	}

	static CCAdditionalMobileInfoPanel MobileItem(UIKeyNavigation button, CCMobileEnum showIn)
	{
		// The mobile item holds the button's sprite, taken from the object the navigation
		// component sits on.
		return new CCAdditionalMobileInfoPanel { showIn = showIn, button = button.GetComponent<UISprite>() };
	}

	static CCAdditionalInfoPanel InfoItem(GameObject parent, string name, CCInfoTabEnum showIn)
	{
		// The info item's content is a new UIPanel child named after the entry.
		return new CCAdditionalInfoPanel { showIn = showIn, content = Child(parent, name).AddComponent<UIPanel>() };
	}

	// A multiplayer setting: its label steps through the options on a click.
	static void Switcher(GameObject parent, string name, string setting, params int[] options)
	{
		GameObject go = Child(parent, name);
		// Inactive while the components and the setting and options fields are set, then
		// activated, so the switcher starts with its values in place.
		go.SetActive(false);
		go.AddComponent<TextMeshPro>();
		go.AddComponent<BoxCollider2D>();
		CCSettingSwitcher switcher = go.AddComponent<CCSettingSwitcher>();
		switcher.setting = setting;
		switcher.options = options;
		// Each click calls Next on the switcher, which holds the options array given through
		// params.
		go.AddComponent<UIButton>().onClick.Add(new EventDelegate(switcher, "Next"));
		go.AddComponent<UIKeyNavigation>();
		go.SetActive(true);
	}

	// The bindings of each action (keyboard or pad), the popup shown while listening, and the reset button.
	static CCKeyBindingOverview BindingOverview(GameObject parent, string name, bool keyboard, UICamera uiCamera, CustomInputCamera inputCamera)
	{
		// With name "Keyboard" this makes KeyboardBindings; the popup and the reset button are
		// siblings of it under the tab, not children.
		GameObject go = Child(parent, name + "Bindings");
		go.AddComponent<UIGrid>();
		CCKeyBindingOverview overview = go.AddComponent<CCKeyBindingOverview>();
		overview.showKeyboardBinding = keyboard;
		overview.uiCamera = uiCamera;
		overview.customInputCamera = inputCamera;
		// The per-action row prefab comes from Resources; Resources.Load returns null if no asset
		// has that name.
		overview.showKeyBindingPrefab = Resources.Load<GameObject>("MenuKeyBinding");
		overview.bindingPopup = Child(parent, name + "BindingPopup").AddComponent<UIPanel>();
		overview.actionNamePopup = GuiText(overview.bindingPopup.gameObject, name + "BindingAction", "");
		// The reset button's click calls ResetBindings on this overview.
		MenuButton(parent, "Reset" + name + "Bindings", new EventDelegate(overview, "ResetBindings"));
		return overview;
	}
}
