// The map lists' item prefabs: a custom map (custom folder) and a story-folder map (versus and default lists).
using UnityEngine;

public static partial class Prefabs
{
	static void RegisterMaps()
	{
		foreach (string name in new[] { "CustomMapItem", "StoryMapItem" })
			UnityHost.CreatePrefab(name, go =>
			{
				go.AddComponent<BoxCollider2D>();
				CCCustomMapItem item = go.AddComponent<CCCustomMapItem>();
				item.versusMap = name == "StoryMapItem";
				item.title = Scenes.Child(go, "Title").AddComponent<UILabel>();
				item.subtitle = Scenes.Child(go, "Subtitle").AddComponent<UILabel>();
				item.keyNavigation = go.AddComponent<UIKeyNavigation>();
				item.sprite = Scenes.Child(go, "ModeIcon").AddComponent<UISprite>();
				item.killSprite = GuiSprite("KillIcon");
				item.storySprite = GuiSprite("StoryIcon");
			});
	}
}
