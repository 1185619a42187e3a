using UnityEngine;

public static partial class Scenes
{
	static void BuildGame()
	{
		AddTransitionManager();
		AddInControl();
		BuildGameGui();
		BuildGameWorld();
	}

	// The level's world: game manager, camera, tile map, pools, input.
	static void BuildGameWorld()
	{
	}
}
