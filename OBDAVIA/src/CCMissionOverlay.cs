/*
 * Each frame, closes the mission overlay when the active device presses Action2 or Menu.
 */
using UnityEngine;
using InControl;

public class CCMissionOverlay : MonoBehaviour {
	public void Update() {
		InputDevice controller = InputManager.ActiveDevice;
		if(controller.Action2.WasPressed || controller.MenuWasPressed) {
			CCGuiManager.GetInstance().CloseMissionOverlay();
		}
	}
}
