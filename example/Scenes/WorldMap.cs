using UnityEngine;

public static partial class Scenes
{
	static void BuildWorldMap()
	{
		AddTransitionManager();
		AddInControl();
	}
}
