/*
 * Turns the assigned Behaviour off when the game pauses and back on at resume.
 */
using UnityEngine;

public class DisableComponentOnPause : CCReflection {
	//Serialize variable
	public Behaviour component;

	public override void OnPause() {
		component.enabled = false;
	}
	
	public override void OnResume() {
		component.enabled = true;
	}
}
