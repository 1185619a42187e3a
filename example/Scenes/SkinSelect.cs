using UnityEngine;

public static partial class Scenes
{
	// The skin select: the skins, one carousel per player (a placeholder for a player not in the game), and the way back.
	// Only the game manager's player list is read here, so it does not run.
	static void BuildSkinSelect()
	{
		TransitionManager transition = AddTransitionManager();
		AddInControl();
		GameObject managerGo = new GameObject("_GAME_MANAGER");
		managerGo.tag = "_GAME_MANAGER";
		managerGo.AddComponent<CCGameManager>().enabled = false;
		AddSkinManager();
		GameObject root = new GameObject("UI Root");
		root.AddComponent<UIRoot>();
		GameObject skins = Child(root, "Skins");
		skins.SetActive(false);
		GuiSkinSelects(skins);
		skins.SetActive(true);
		GuiButton(root, "BackButton", new EventDelegate(transition, "LoadWorldMap"));
	}
}
