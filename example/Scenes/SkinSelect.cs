using UnityEngine;

public static partial class Scenes
{
	// The skin select: the skins, one carousel per player (a placeholder for a player not in the game), and the way back.
	// The game manager does not run; when the fade-in ends, the players of the saved controllers (else the first
	// device's, as in a game) join it and the carousels show. On touch platforms the touch device is on, as in a game.
	static void BuildSkinSelect()
	{
		TransitionManager transition = AddTransitionManager();
		if (Application.isMobilePlatform) InControl.TouchManager.ControlsEnabled = true;
		AddInControl();
		GameObject managerGo = new GameObject("_GAME_MANAGER");
		managerGo.tag = "_GAME_MANAGER";
		CCGameManager manager = managerGo.AddComponent<CCGameManager>();
		manager.enabled = false;
		manager.playerSpinePrefab = Resources.Load<GameObject>("PlayerSpine");
		manager.poolManager = new GameObject("PoolManager").AddComponent<CCPoolManager>();
		manager.poolManager.defaultParent = Resources.Load<GameObject>("PoolParent");
		AddSkinManager();
		GameObject root = new GameObject("UI Root");
		root.AddComponent<UIRoot>();
		GameObject skins = Child(root, "Skins");
		skins.SetActive(false);
		GuiSkinSelects(skins);
		GuiButton(root, "BackButton", new EventDelegate(transition, "LoadWorldMap"));
		transition.fadeInTweenObject.GetComponent<TweenAlpha>().onFinished.Add(new EventDelegate(() =>
		{
			manager.SpawnSavedPlayers();
			manager.SpawnPlayerWithDelay();
			skins.SetActive(true);
		}));
	}
}
