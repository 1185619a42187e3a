/*
 * A click on a custom map returns to the start menu; any other map returns to the world map.
 */
using UnityEngine;

public class CCMenuButtonSwitch : MonoBehaviour {

	public void OnClick()
	{
		if(CCStateMachine.getInstance().map.customMap)
		{
			TransitionManager.GetInstance().LoadStartMenu();
		}
		else
		{
			TransitionManager.GetInstance().LoadWorldMap();
		}
	}
}
