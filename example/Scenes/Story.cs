using UnityEngine;

public static partial class Scenes
{
	static void BuildStory()
	{
		AddTransitionManager();
		AddInControl();
	}
}
