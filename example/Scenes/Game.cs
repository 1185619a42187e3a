/*
 * Builds the level scene in a fixed order: a transition manager, the InControl input objects, then
 * the GUI, then the world. The world step looks up GUI objects by name, so the GUI has to exist
 * first. The world step also wires the input manager, the game manager, the camera, the pools and
 * the tile map to each other through the manager's fields.
 */
using UnityEngine;
using InControl;

public static partial class Scenes
{
	static void BuildGame()
	{
		AddTransitionManager();
		AddInControl();
		// BuildGameWorld calls GameObject.Find for "UI Root", "MissionOverlay" and "GUICamera",
		// which BuildGameGui creates. In the other order Find returns null and the GetComponent
		// calls on it throw.
		BuildGameGui();
		BuildGameWorld();
	}

	// The level's world: input, game manager, camera, pools, ambience, skins and the tile map, in the order their
	// Start methods must run (the input manager's before the game manager's, the pools' before the map loads).
	static void BuildGameWorld()
	{
		GameObject inputGo = new GameObject("InputManager");
		CCInputManager input = inputGo.AddComponent<CCInputManager>();
		input.guiRoot = GameObject.Find("UI Root").GetComponent<UIRoot>();
		// A null parent makes TouchControls a root object.
		GameObject touch = Child(null, "TouchControls");
		// The left, right and down buttons share y 60 and step x by 30 (15, 45, 75). Action and
		// jump use the negative x values -45 and -15.
		input.leftButton = TouchButton(touch, "LeftButton", new Vector2(15f, 60f));
		input.rightButton = TouchButton(touch, "RightButton", new Vector2(45f, 60f));
		input.downButton = TouchButton(touch, "DownButton", new Vector2(75f, 60f));
		input.actionButton = TouchButton(touch, "ActionButton", new Vector2(-45f, 60f));
		input.jumpButton = TouchButton(touch, "JumpButton", new Vector2(-15f, 60f));

		GameObject managerGo = new GameObject("_GAME_MANAGER");
		managerGo.tag = "_GAME_MANAGER";
		managerGo.AddComponent<AudioSource>().loop = true;
		CCGameManager manager = managerGo.AddComponent<CCGameManager>();
		manager.statsManager = managerGo.AddComponent<CCStatsManager>();
		manager.unityAdsManager = managerGo.AddComponent<CCUnityAdsManager>();
		manager.ccInputManager = input;
		manager.playerSpinePrefab = Resources.Load<GameObject>("PlayerSpine");
		manager.infoOverlay = GameObject.Find("MissionOverlay").GetComponent<CCInfoOverlay>();
		manager.guiCamera = GameObject.Find("GUICamera").GetComponent<Camera>();
		// The true flag includes inactive children. GuiOverlay builds every tab content inactive,
		// so without it the key binding overviews in the Controls tab would be skipped and keep no
		// gameManager link.
		foreach (CCKeyBindingOverview overview in manager.infoOverlay.GetComponentsInChildren<CCKeyBindingOverview>(true)) overview.gameManager = manager;
		manager.parallax = new[] { Resources.Load<GameObject>("Stoneage01") };

		GameObject cameraGo = new GameObject("GameCamera");
		cameraGo.tag = "MainCamera";
		cameraGo.transform.position = new Vector3(10f, -5f, -10f);
		manager.gameCamera = cameraGo.AddComponent<Camera>();
		manager.gameCamera.orthographic = true;
		// With an orthographic size of 6 the camera shows 12 world units from bottom to top edge.
		manager.gameCamera.orthographicSize = 6f;
		cameraGo.AddComponent<CCCameraFollow>();

		GameObject poolGo = new GameObject("PoolManager");
		manager.poolManager = poolGo.AddComponent<CCPoolManager>();
		manager.poolManager.defaultParent = Resources.Load<GameObject>("PoolParent");
		manager.poolManager.objectPoolPrefab = Resources.Load<GameObject>("ObjectPool").GetComponent<CCObjectPool>();
		manager.poolManager.particlePoolPrefab = Resources.Load<GameObject>("ParticlePool").GetComponent<CCParticlePool>();
		manager.poolManager.audioPoolPrefab = Resources.Load<GameObject>("AudioPool").GetComponent<CCAudioPool>();

		new GameObject("AmbienceManager").AddComponent<CCAmbienceManager>();
		AddSkinManager();

		GameObject tileMapGo = new GameObject("TileMap");
		tileMapGo.tag = "TileMap";
		manager.tilemap = tileMapGo.AddComponent<CCTileMap>();
		manager.tilemap.baseTileMaterial = new Material(Shader.Find("Sprites/Default")) { name = "TileMaterial" };
	}

	// CCSkinManager with the player skins (Prefabs.SkinNames); the scenes that show or use skins add it.
	public static CCSkinManager AddSkinManager()
	{
		CCSkinManager skins = new GameObject("SkinManager").AddComponent<CCSkinManager>();
		skins._LockedSkin = Prefabs.GuiSprite("SkinLocked");
		// SkinDiamonds is read with the same index as SkinNames, so it must be at least as long as
		// SkinNames or the loop throws.
		skins._Skins = new CCSkinData[Prefabs.SkinNames.Length];
		for (int i = 0; i < skins._Skins.Length; i++)
			skins._Skins[i] = new CCSkinData {
				_Name = Prefabs.SkinNames[i],
				_Sprite = Prefabs.GuiSprite("Skin" + Prefabs.SkinNames[i]),
				_HudAvatar = Prefabs.GuiSprite("Avatar" + Prefabs.SkinNames[i]),
				_Diamonds = Prefabs.SkinDiamonds[i] };
		return skins;
	}

	// An on-screen touch button (shown on mobile only), paused with the game.
	static TouchButtonControl TouchButton(GameObject parent, string name, Vector2 offset)
	{
		GameObject go = Child(parent, name);
		// Created inactive, so the control's Awake and OnEnable wait until something activates the
		// object, after Offset is set.
		go.SetActive(false);
		TouchButtonControl button = go.AddComponent<TouchButtonControl>();
		button.Offset = offset;
		// DisableComponentOnPause gets this button as its target component.
		go.AddComponent<DisableComponentOnPause>().component = button;
		return button;
	}
}
