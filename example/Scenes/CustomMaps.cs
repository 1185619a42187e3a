using UnityEngine;

public static partial class Scenes
{
	// The map lists: the custom maps of the custom folder, the versus (dm*.tmx) and default (map*.tmx) maps of the story
	// folder, each a controller with its grid, item prefab and loading/fail labels; and the way back to the start menu.
	static void BuildCustomMaps()
	{
		TransitionManager transition = AddTransitionManager();
		AddInControl();
		GameObject root = AddUiRoot("Camera").transform.parent.gameObject;
		MapList(root, "CustomMaps", CCMapType.CUSTOM, "CustomMapItem");
		MapList(root, "VersusMaps", CCMapType.VERSUS, "StoryMapItem");
		MapList(root, "DefaultMaps", CCMapType.DEFAULT, "StoryMapItem");
		GuiButton(root, "BackButton", new EventDelegate(transition, "LoadStartMenu"));
	}

	static CCCustomMapsController MapList(GameObject parent, string name, CCMapType type, string itemPrefab)
	{
		GameObject go = Child(parent, name);
		go.SetActive(false);
		CCCustomMapsController controller = go.AddComponent<CCCustomMapsController>();
		controller.mapType = type;
		GameObject grid = Child(go, "Grid");
		grid.AddComponent<UIGrid>();
		controller.mapGrid = grid.transform;
		controller.mapItemPrefab = Resources.Load<GameObject>(itemPrefab).GetComponent<CCCustomMapItem>();
		controller.loadingPanel = GuiPanel(go, "LoadingPanel");
		controller.loadingLabel = GuiText(controller.loadingPanel.gameObject, "LoadingLabel", "Loading...");
		controller.loadingFailLabel = GuiText(controller.loadingPanel.gameObject, "LoadingFailLabel", "Loading failed");
		controller.customMapsPathLabel = GuiText(go, "PathLabel", "");
		if (type == CCMapType.CUSTOM && Program.MapsUrl != null)
		{
			controller.URL = Program.MapsUrl;
			controller.loadMapsFromURL = true;
		}
		go.SetActive(true);
		return controller;
	}
}
