using UnityEngine;

public static partial class Scenes
{
	static void BuildSkinSelect()
	{
		AddTransitionManager();
		AddInControl();
	}
}
