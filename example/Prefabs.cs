// The prefabs that the scenes and CCResources instantiate, and the animation events of their clips, built as
// the Unity editor's prefab assets held them (blank placeholders for art).
using UnityEngine;

public static partial class Prefabs
{
	public static void Register()
	{
		RegisterGui();
		RegisterGame();
		RegisterMenu();
		RegisterMaps();
		RegisterMapObjects();
	}
}
