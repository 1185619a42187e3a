// The start menu's prefabs: one row of the key and pad binding overview (blank placeholders for art).
using UnityEngine;
using TMPro;

public static partial class Prefabs
{
	static void RegisterMenu()
	{
		UnityHost.CreatePrefab("MenuKeyBinding", go =>
		{
			go.AddComponent<UISprite>();
			go.AddComponent<BoxCollider2D>();
			CCShowKeyBinding row = go.AddComponent<CCShowKeyBinding>();
			row.descriptionLabel = Scenes.Child(go, "Action").AddComponent<TextMeshPro>();
			row.keyLabel = Scenes.Child(go, "Bindings").AddComponent<TextMeshPro>();
			go.AddComponent<UIButton>().onClick.Add(new EventDelegate(row, "StartListeningForBinding"));
			go.AddComponent<UIKeyNavigation>();
		});
	}
}
