// The Game scene GUI's prefabs: the overlays' tab item, the HUD's key items, the deathmatch score item and
// the skin item (blank placeholders for art).
using UnityEngine;
using TMPro;

public static partial class Prefabs
{
	static void RegisterGui()
	{
		UnityHost.CreatePrefab("GuiTabItem", go =>
		{
			go.AddComponent<UISprite>();
			go.AddComponent<BoxCollider2D>();
			CCInfoTab tab = go.AddComponent<CCInfoTab>();
			tab.tabSelected = GuiSprite("TabSelected");
			tab.tabUnselected = GuiSprite("TabUnselected");
			tab.tabLabel = Scenes.Child(go, "Label").AddComponent<TextMeshPro>();
			go.AddComponent<UIButton>().onClick.Add(new EventDelegate(tab, "OpenTab"));
		});
		foreach (string key in new[] { "Stoneage", "Pirates", "Future" })
			UnityHost.CreatePrefab("GuiKey" + key, go =>
			{
				go.AddComponent<UISprite>().spriteName = "Key" + key;
				Scenes.Child(go, "Label").AddComponent<UILabel>().text = "x 1";
			});
		UnityHost.CreatePrefab("GuiMPScoreItem", go =>
		{
			CCMPScoreItem item = go.AddComponent<CCMPScoreItem>();
			item.placing = Scenes.Child(go, "Placing").AddComponent<TextMeshPro>();
			item.playerName = Scenes.Child(go, "PlayerName").AddComponent<TextMeshPro>();
			item.kills = Scenes.Child(go, "Kills").AddComponent<TextMeshPro>();
			item.deaths = Scenes.Child(go, "Deaths").AddComponent<TextMeshPro>();
			item.avatar = Scenes.Child(go, "Avatar").AddComponent<UI2DSprite>();
		});
		UnityHost.CreatePrefab("GuiSkinItem", go =>
		{
			go.AddComponent<UI2DSprite>();
			go.AddComponent<BoxCollider2D>();
			go.AddComponent<UIButton>();
			CCSkinItem item = go.AddComponent<CCSkinItem>();
			item._DragScrollView = go.AddComponent<UIDragScrollView>();
			item._Diamonds = Scenes.Child(go, "Diamonds").AddComponent<UILabel>();
			item._DiamondContainer = Scenes.Child(go, "DiamondContainer").AddComponent<UI2DSprite>();
		});
	}

	// A blank sprite known by its name (the GUI reads only sprite names).
	public static Sprite GuiSprite(string name)
	{
		Sprite sprite = Sprite.Create(null, new Rect(0, 0, 1, 1), Vector2.zero);
		sprite.name = name;
		return sprite;
	}
}
