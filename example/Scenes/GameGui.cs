// The Game scene's GUI as its scene file held it: the GUI manager, the HUD, the loading, mission, finish and multiplayer
// overlays with their tabs, buttons and animation events (blank placeholders for art).
using UnityEngine;
using TMPro;

public static partial class Scenes
{
	// The Game scene's GUI: the GUI manager, HUD and overlays.
	static void BuildGameGui()
	{
		// AddUiRoot returns the camera object, and its parent is the "UI Root" object that every
		// overlay below hangs from.
		GameObject cam = AddUiRoot("GUICamera");
		GameObject root = cam.transform.parent.gameObject;

		GameObject guiGo = Child(root, "_GUI_MANAGER");
		guiGo.tag = "_GUI_MANAGER";
		CCGuiManager gui = guiGo.AddComponent<CCGuiManager>();
		// The three GUI managers share one object with the _GUI_MANAGER tag.
		CCMissionGuiManager missionGui = guiGo.AddComponent<CCMissionGuiManager>();
		CCMultiplayerGuiManager mpGui = guiGo.AddComponent<CCMultiplayerGuiManager>();

		// Loading overlay, shown until StartMap hides it.
		gui.loadingOverlay = GuiPanel(root, "LoadingOverlay");
		GameObject loading = Child(gui.loadingOverlay.gameObject, "LoadingLabel");
		// The label is switched off while its components are added, so the animation's Awake and
		// OnEnable run only after its loadingLabel is set, when the object is switched back on.
		loading.SetActive(false);
		loading.AddComponent<CCLoadingMapLabelAnimation>().loadingLabel = loading.AddComponent<TextMeshPro>();
		loading.SetActive(true);

		// The HUD.
		gui.mainOverlay = GuiPanel(root, "MainOverlay");
		GameObject hud = gui.mainOverlay.gameObject;
		gui.healthBar = Child(hud, "HealthBar").AddComponent<UISprite>();
		gui.healthBar.width = 218;
		gui.time = GuiText(hud, "Time", "0:00");
		gui.coins = GuiText(hud, "Coins", "0");
		gui.coinsMax = GuiText(hud, "CoinsMax", "");
		Child(hud, "TimeNeedle").AddComponent<CCSpinTimeNeedle>();
		GameObject itemGrid = Child(hud, "ItemGrid");
		itemGrid.AddComponent<UIGrid>();
		gui.itemGrid = itemGrid.AddComponent<CCItemGrid>();
		gui.itemGrid.itemGrid = itemGrid;
		gui.itemGrid.itemKeyStoneagePrefab = Resources.Load<GameObject>("GuiKeyStoneage");
		gui.itemGrid.itemKeyPiratesPrefab = Resources.Load<GameObject>("GuiKeyPirates");
		gui.itemGrid.itemKeyFuturePrefab = Resources.Load<GameObject>("GuiKeyFuture");
		gui.pauseButton = GuiButton(hud, "PauseButton", new EventDelegate(gui, "OpenMissionOverlay")).GetComponent<UISprite>();
		// The lambda resolves CCGameManager.GetInstance() at click time. The game manager is only
		// created later, in BuildGameWorld, so it cannot be captured here.
		gui.restartButton = GuiButton(hud, "RestartButton", new EventDelegate(() => CCGameManager.GetInstance().Restart())).GetComponent<UISprite>();
		gui.hitOverlay = GuiPanel(root, "HitOverlay");
		// The hit overlay starts fully transparent.
		gui.hitOverlay.alpha = 0f;

		// Deathmatch HUD: one slot per player, shown in deathmatch only.
		GameObject dm = Child(root, "DeathmatchManager");
		CCDeathmatchManager dmManager = dm.AddComponent<CCDeathmatchManager>();
		// The same panel is both the deathmatch manager's panel and the GUI manager's
		// multiplayerHUD.
		dmManager.panel = gui.multiplayerHUD = GuiPanel(dm, "DeathmatchPanel");
		dmManager.playerHud = new CCDeathmatchPlayerHud[4];
		for (int i = 0; i < 4; i++)
		{
			// Slots are named PlayerHud1 to PlayerHud4 and carry playerIndex 0 to 3.
			GameObject slot = Child(dmManager.panel.gameObject, "PlayerHud" + (i + 1));
			slot.AddComponent<UISprite>();
			CCDeathmatchPlayerHud slotHud = dmManager.playerHud[i] = slot.AddComponent<CCDeathmatchPlayerHud>();
			slotHud.playerIndex = i;
			slotHud.pressToJoin = Child(slot, "PressToJoin");
			slotHud.avatar = Child(slot, "Avatar").AddComponent<UI2DSprite>();
			slotHud.kills = GuiText(slot, "Kills", "0");
		}
		// The component sits on the DeathmatchManager object and lists the deathmatch panel as its
		// target for DEATHMATCH mode.
		CCEnableOnGameMode dmOnly = dm.AddComponent<CCEnableOnGameMode>();
		dmOnly.gameMode = CCGameManager.GameMode.DEATHMATCH;
		dmOnly.targets = new GameObject[] { dmManager.panel.gameObject };

		// Mission overlay (pause): missions, skins, leaderboard, controls, info, ad-free.
		UIPanel[] tabs;
		GameObject buttons;
		// The tab order fixes the indexes used below: 0 Missions, 1 Skins, 2 Leaderboard, 3
		// Controls, 4 Info, 5 Ad-Free. Nothing is added to tab 4.
		missionGui.missionsAndSkinsInfoTabManager = GuiOverlay(root, "MissionOverlay", out tabs, out buttons,
			"Missions", "Skins", "Leaderboard", "Controls", "Info", "Ad-Free");
		// The parent of the Buttons grid is the overlay object itself, which GuiOverlay gave its
		// CCInfoOverlay.
		missionGui.missionInfoOverlayTitle = GuiText(buttons.transform.parent.gameObject, "MissionTitle", "");
		buttons.transform.parent.gameObject.AddComponent<CCMissionOverlay>();
		// Resume is the button marked startsSelected in this overlay.
		GuiButton(buttons, "ResumeButton", new EventDelegate(gui, "CloseMissionOverlay")).AddComponent<UIKeyNavigation>().startsSelected = true;
		GuiButton(buttons, "MissionRestartButton", new EventDelegate(() => CCGameManager.GetInstance().Restart())).AddComponent<UIKeyNavigation>();
		GuiButton(buttons, "MissionWorldMapButton", new EventDelegate(() => CCGameManager.GetInstance().FinishWorldMap())).AddComponent<UIKeyNavigation>();
		GuiMissions(tabs[0].gameObject, "Mission", false);
		GuiSkinSelects(tabs[1].gameObject);
		AddLeaderboardPanel(tabs[2].gameObject).gameObject.SetActive(true);
		// Both binding overviews go into the Controls tab and receive the same GUI camera's
		// UICamera and CustomInputCamera. Only the keyboard one passes true.
		BindingOverview(tabs[3].gameObject, "Keyboard", true, cam.GetComponent<UICamera>(), cam.GetComponent<CustomInputCamera>());
		BindingOverview(tabs[3].gameObject, "Gamepad", false, cam.GetComponent<UICamera>(), cam.GetComponent<CustomInputCamera>());
		AddAdfreePanel(tabs[5].gameObject).gameObject.SetActive(true);

		// Finish overlay: finish panel (counters, stars, diamond), missions, leaderboard, ad-free.
		CCInfoTabManager finishTabs = missionGui.finishAndMissionsInfoTabManager = GuiOverlay(root, "FinishOverlay", out tabs, out buttons,
			"Finish", "Missions", "Leaderboard", "Ad-Free");
		GameObject finishGo = buttons.transform.parent.gameObject;
		missionGui.finishInfoOverlayTitle = GuiText(finishGo, "FinishTitle", "");
		GuiButton(buttons, "FinishNextButton", new EventDelegate(gui, "CloseFinishOverlay")).AddComponent<UIKeyNavigation>();
		GuiButton(buttons, "FinishRestartButton", new EventDelegate(() => CCGameManager.GetInstance().Restart())).AddComponent<UIKeyNavigation>();
		GameObject panelGo = Child(finishGo, "FinishPanel");
		panelGo.AddComponent<Animator>();
		CCFinishPanelController panel = panelGo.AddComponent<CCFinishPanelController>();
		// finishGo is the FinishOverlay object, so the panel's overlay provider is the
		// CCInfoOverlay that GuiOverlay added there.
		panel.infoOverlayProvider = finishGo.GetComponent<CCInfoOverlay>();
		panel.infoTabManager = finishTabs;
		panel.particlePanel = GuiPanel(panelGo, "Confetti");
		GameObject content = tabs[0].gameObject;
		panel.killCounter = GuiCounter<CCLabelCounter>(content, "KillCounter", "", "kill", "kills");
		panel.deathCounter = GuiCounter<CCLabelCounter>(content, "DeathCounter", "", "death", "deaths");
		panel.coinCounter = GuiCounter<CCLabelCounter>(content, "CoinCounter", "", "coin", "coins");
		panel.currentTimeCounter = GuiCounter<CCTimeLabelCounter>(content, "TimeCounter", "", "s", "s");
		panel.bestTimeCounter = GuiCounter<CCTimeLabelCounter>(content, "BestTimeCounter", "", "s", "s");
		panel.starOn = Prefabs.GuiSprite("StarOn");
		panel.starOff = Prefabs.GuiSprite("StarOff");
		panel.diamondOn = Prefabs.GuiSprite("DiamondOn");
		panel.diamondOff = Prefabs.GuiSprite("DiamondOff");
		// This loop writes star[0] to star[2], so the controller's star array must already hold
		// three slots.
		for (int i = 0; i < 3; i++)
			panel.star[i] = Child(content, "Star" + (i + 1)).AddComponent<UISprite>();
		panel.diamond = Child(content, "Diamond").AddComponent<UISprite>();
		// The events fire 0.3 seconds apart: Star1 at 0.3, Star2 at 0.6, Star3 at 0.9, Diamond at
		// 1.2 and Confetti at 1.5.
		Animator.HostRegisterEvents(panelGo, "Star1", GuiEvent("ActivateStar1", 0.3f));
		Animator.HostRegisterEvents(panelGo, "Star2", GuiEvent("ActivateStar2", 0.6f));
		Animator.HostRegisterEvents(panelGo, "Star3", GuiEvent("ActivateStar3", 0.9f));
		Animator.HostRegisterEvents(panelGo, "Diamond", GuiEvent("ActivateDiamond", 1.2f));
		Animator.HostRegisterEvents(panelGo, "Confetti", GuiEvent("ActivateConfetti", 1.5f));
		// These rows are named FinishMission0 to FinishMission2 and flagged isFinish, unlike the
		// pause overlay's Mission0 to Mission2.
		GuiMissions(tabs[1].gameObject, "FinishMission", true);
		AddLeaderboardPanel(tabs[2].gameObject).gameObject.SetActive(true);
		AddAdfreePanel(tabs[3].gameObject).gameObject.SetActive(true);

		// Multiplayer overlays: the players' skins, and the deathmatch scores.
		mpGui.multiplayerSkinInfoTabManager = GuiOverlay(root, "MultiplayerOverlay", out tabs, out buttons, "Skins");
		GuiButton(buttons, "MultiplayerResumeButton", new EventDelegate(gui, "CloseMultiplayerOverlay")).AddComponent<UIKeyNavigation>();
		GuiSkinSelects(tabs[0].gameObject);
		mpGui.multiplayerFinishInfoTabManager = GuiOverlay(root, "MultiplayerFinishOverlay", out tabs, out buttons, "Score");
		GuiButton(buttons, "MultiplayerRestartButton", new EventDelegate(() => CCGameManager.GetInstance().Restart())).AddComponent<UIKeyNavigation>();
		// TransitionManager.GetInstance() is also looked up at click time, like the restart
		// lambdas.
		GuiButton(buttons, "MultiplayerMenuButton", new EventDelegate(() => TransitionManager.GetInstance().LoadStartMenu())).AddComponent<UIKeyNavigation>();
		GameObject scores = Child(tabs[0].gameObject, "ScoreGrid");
		scores.AddComponent<UIGrid>();
		scores.AddComponent<CCMPScoreGrid>().template = Resources.Load<GameObject>("GuiMPScoreItem").GetComponent<CCMPScoreItem>();

		// The overlays that pause the game while open.
		gui.infoOverlayProviders = new CCInfoOverlay[] {
			GameObject.Find("MissionOverlay").GetComponent<CCInfoOverlay>(),
			GameObject.Find("MultiplayerOverlay").GetComponent<CCInfoOverlay>(),
			GameObject.Find("MultiplayerFinishOverlay").GetComponent<CCInfoOverlay>() };
	}

	static UIPanel GuiPanel(GameObject parent, string name)
	{
		return Child(parent, name).AddComponent<UIPanel>();
	}

	static TextMeshPro GuiText(GameObject parent, string name, string text)
	{
		TextMeshPro label = Child(parent, name).AddComponent<TextMeshPro>();
		label.text = text;
		return label;
	}

	/// <summary>
	/// AnimationEvent.time is in seconds from the start of the clip.
	/// </summary>
	static AnimationEvent GuiEvent(string method, float time)
	{
		return new AnimationEvent { functionName = method, time = time };
	}

	/// <summary>
	/// Each button gets a sprite, a 2D collider for hits, and a UIButton whose onClick list
	/// receives the given delegate. Callers add UIKeyNavigation themselves where needed.
	/// </summary>
	static GameObject GuiButton(GameObject parent, string name, EventDelegate onClick)
	{
		GameObject go = Child(parent, name);
		go.AddComponent<UISprite>();
		go.AddComponent<BoxCollider2D>();
		go.AddComponent<UIButton>().onClick.Add(onClick);
		return go;
	}

	// An info overlay with its animator's events, its tab manager and one inactive content panel per tab
	// (named "<name>/Tabs/<text>Tab"), and the grid of its foreground buttons.
	static CCInfoTabManager GuiOverlay(GameObject parent, string name, out UIPanel[] contents, out GameObject buttons, params string[] tabs)
	{
		GameObject go = Child(parent, name);
		go.AddComponent<Animator>();
		OverlayClipCurves curves = go.AddComponent<OverlayClipCurves>();
		CCInfoOverlay overlay = go.AddComponent<CCInfoOverlay>();
		buttons = Child(go, "Buttons");
		// The foreground buttons start hidden.
		buttons.SetActive(false);
		overlay.forgroundButtonGrid = buttons.AddComponent<UIGrid>();
		// Both Open and Close fire a Before call at 0 s, the paper sound at 0.1 s and an After
		// call at 0.5 s.
		Animator.HostRegisterEvents(go, "Open", GuiEvent("BeforeOpeningOverlay", 0f), GuiEvent("PlayPaperSound", 0.1f), GuiEvent("AfterOpeningOverlay", 0.5f));
		Animator.HostRegisterEvents(go, "Close", GuiEvent("BeforeClosingOverlay", 0f), GuiEvent("PlayPaperSound", 0.1f), GuiEvent("AfterClosingOverlay", 0.5f));

		GameObject managerGo = Child(go, "Tabs");
		// OverlayClipCurves is given the Buttons grid and the Tabs object as the objects it shows.
		curves.shown = new[] { buttons, managerGo };
		CCInfoTabManager manager = managerGo.AddComponent<CCInfoTabManager>();
		manager.infoOverlay = overlay;
		manager.tabItemGrid = Child(managerGo, "TabItems").AddComponent<UIGrid>();
		manager.tabItemPrefab = Resources.Load<GameObject>("GuiTabItem");
		// Both arrays are sized from the tab list, so an overlay with no tabs gets empty arrays
		// and no content panels.
		contents = new UIPanel[tabs.Length];
		manager.fullTab = new CCInfoFullTab[tabs.Length];
		for (int i = 0; i < tabs.Length; i++)
		{
			// The dash is stripped from the object name only, so "Ad-Free" gives the object
			// AdFreeTab while tabText keeps "Ad-Free".
			GameObject content = Child(managerGo, tabs[i].Replace("-", "") + "Tab");
			content.SetActive(false);
			contents[i] = content.AddComponent<UIPanel>();
			// Every tab is marked showIn ALL.
			manager.fullTab[i] = new CCInfoFullTab { showIn = CCInfoTabEnum.ALL, tabText = tabs[i], tabContent = contents[i] };
		}
		return manager;
	}

	// Three mission rows (CCMissionGUIBuilder), filled when their tab is shown.
	static void GuiMissions(GameObject content, string name, bool isFinish)
	{
		// Rows are numbered from 0 with missionID equal to the suffix, so the names run name0 to
		// name2.
		for (int i = 0; i < 3; i++)
		{
			GameObject row = Child(content, name + i);
			CCMissionGUIBuilder builder = row.AddComponent<CCMissionGUIBuilder>();
			builder.missionID = i;
			builder.isFinish = isFinish;
			builder.missionLabel = GuiText(row, "Text", "");
			builder.missionProgress = GuiText(row, "Progress", "");
			builder.medal = Child(row, "Medal").AddComponent<UISprite>();
			builder.star = Child(row, "Star").AddComponent<UISprite>();
			builder.starOn = Prefabs.GuiSprite("StarOn");
			builder.starOff = Prefabs.GuiSprite("StarOff");
			builder.starFail = Prefabs.GuiSprite("StarFail");
		}
	}

	// One skin carousel per player (CCSkinSelect), filled when their tab is shown.
	static void GuiSkinSelects(GameObject content)
	{
		// Four carousels, SkinSelect1 to SkinSelect4, with playerIndex 0 to 3.
		for (int i = 0; i < 4; i++)
		{
			GameObject go = Child(content, "SkinSelect" + (i + 1));
			CCSkinSelect select = go.AddComponent<CCSkinSelect>();
			select.playerIndex = i;
			select.scrollView = Child(go, "ScrollView").AddComponent<UIScrollView>();
			GameObject grid = Child(select.scrollView.gameObject, "SkinGrid");
			select.grid = grid.AddComponent<UIGrid>();
			select.scrollView.centerOnChild = grid.AddComponent<UICenterOnChild>();
			grid.AddComponent<CCSkinGrid>();
			select.skinItem = Resources.Load<GameObject>("GuiSkinItem").GetComponent<CCSkinItem>();
			select.placeHolderSkin = Child(go, "PlaceHolder").AddComponent<UI2DSprite>();
		}
	}

	/// <summary>
	/// The constraint lets the same setup serve CCTimeLabelCounter, since it must derive from
	/// CCLabelCounter. Every caller here passes an empty prefix and a singular and plural suffix,
	/// such as "kill" and "kills".
	/// </summary>
	static T GuiCounter<T>(GameObject parent, string name, string prefix, string singular, string plural) where T : CCLabelCounter
	{
		GameObject go = Child(parent, name);
		T counter = go.AddComponent<T>();
		counter.label = go.AddComponent<TextMeshPro>();
		counter.prefix = prefix;
		counter.suffixSingular = singular;
		counter.suffixPlural = plural;
		return counter;
	}
}
