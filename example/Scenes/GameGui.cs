using UnityEngine;

public static partial class Scenes
{
	// The Game scene's GUI: the GUI manager, HUD and overlays.
	static void BuildGameGui()
	{
	}
}
