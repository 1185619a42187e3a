using UnityEngine;

public static partial class Scenes
{
	static void BuildStartMenu()
	{
		AddTransitionManager();
		AddInControl();
	}
}
