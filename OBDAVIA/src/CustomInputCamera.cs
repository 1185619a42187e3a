/*
 * Replaces NGUI's input handling with InControl. Start builds one keyboard and one gamepad action
 * set and installs CustomInput as UICamera.onCustomInput. On desktop each call first makes sure a
 * navigable widget is selected, falling back to FindStartSelected and skipping that call
 * otherwise. TranslateInputToNGUI then sends menu and back to listeners as CloseOverlay and the
 * tab actions as SelectTabLeft and SelectTabRight. It also turns confirm into OnClick and movement
 * into single arrow-key messages. All state is static, so every instance shares the listeners,
 * action sets and movement latches.
 */
using InControl;
using System;
using System.Collections.Generic;
using UnityEngine;

public class CustomInputCamera : MonoBehaviour
{
	public float startDelay = 0.5f;
	private static CCPlayerActions keyboardActions; //input within menus for only one player controller
	private static CCPlayerActions gamepadActions; //input within menus for only one player controller
	private static List<CCGUIInputListener> guiInputListenerList = new List<CCGUIInputListener>();

	/// <summary>
	/// Latches are set once an arrow key has been sent for an axis, so a held stick or key sends
	/// one step, not one per call.
	/// </summary>
	private static bool xAchsisWasPressed = false;
    private static bool yAchsisWasPressed = false;

	private void Start ()
	{
		InitActionSets();
		UICamera.onCustomInput = CustomInput;
	}

	public static void RegisterGUIInputListener(CCGUIInputListener listener) {
		guiInputListenerList.Add(listener);
	}
	
	public static void UnregisterGUIInputListener(CCGUIInputListener listener) {
		guiInputListenerList.Remove(listener);
	}
	
	public static void FindStartSelected() {
		bool found = false;
		// FindObjectsOfType returns only active objects in no promised order, so the fallback may
		// pick any of them; with none found the selection is left unchanged.
		UIKeyNavigation[] keyNavigationList = FindObjectsOfType(typeof(UIKeyNavigation)) as UIKeyNavigation[];
		foreach(UIKeyNavigation keyNavigation in keyNavigationList) {
			if(keyNavigation.startsSelected) {
				UICamera.selectedObject = keyNavigation.gameObject;
				found = true;
				break;
			}
		}
		if(!found && keyNavigationList.Length > 0) {
			UICamera.selectedObject = keyNavigationList[0].gameObject;
		}
	}

	public static void CustomInput ()
	{
		InputDevice controller = InputManager.ActiveDevice;

		if (!Application.isMobilePlatform)
		{
			if(UICamera.selectedObject == null) 
			{
				FindStartSelected();
				return;
			}
			
			// Only buttons, popup lists and drag scroll views count as selectable; anything else
			// is replaced and no input is translated this call.
			if (
				UICamera.selectedObject.GetComponent<UIButton>() == null 
				&& UICamera.selectedObject.GetComponent<UIPopupList>() == null 
				&& UICamera.selectedObject.GetComponent<UIDragScrollView>() == null)
			{
				FindStartSelected();
				return;
			}
			
			if(!UICamera.selectedObject.activeInHierarchy || UICamera.selectedObject.GetComponent<UIKeyNavigation>() == null) 
			{
				FindStartSelected();
				return;
			}
			
			if(
				UICamera.selectedObject != null
				&& UICamera.selectedObject.GetComponent<UIButton>() != null)
			{
				UICamera.selectedObject.GetComponent<UIButton>().SetState(UIButtonColor.State.Hover, false);
			}
		 }
		 else
		 {
			 // für Mobile wird kein HoverState aufgerufen
			if(
				UICamera.selectedObject != null
				&& UICamera.selectedObject.GetComponent<UIButton>() != null)
			{
				UICamera.selectedObject.GetComponent<UIButton>().SetState(UIButtonColor.State.Normal, false);
			}
		 }
		
		TranslateInputToNGUI();
	}

    private static void InitActionSets()
    {
        keyboardActions = new CCPlayerActions(null, true);
        gamepadActions = new CCPlayerActions(null, false);
        LoadCurrentBindings();
    }
	
	private static void LoadCurrentBindings() {
		keyboardActions.LoadBindingsFromPlayerPrefs();
		gamepadActions.LoadBindingsFromPlayerPrefs();
	}
    

    private static void TranslateInputToNGUI()
    {
		// Bindings are reloaded from PlayerPrefs on every call, so rebinding takes effect in menus
		// without a restart.
		LoadCurrentBindings();
        if (
            keyboardActions.menu.WasPressed || keyboardActions.back.WasPressed
            || gamepadActions.menu.WasPressed || gamepadActions.back.WasPressed)
        {
            foreach (CCGUIInputListener listener in guiInputListenerList)
            {
                listener.CloseOverlay();
            }
        }

        if (
            keyboardActions.tabLeft.WasPressed
            || gamepadActions.tabLeft.WasPressed)
        {
            foreach (CCGUIInputListener listener in guiInputListenerList)
            {
                listener.SelectTabLeft();
            }
        }

        if (
            keyboardActions.tabRight.WasPressed
            || gamepadActions.tabRight.WasPressed)
        {
            foreach (CCGUIInputListener listener in guiInputListenerList)
            {
                listener.SelectTabRight();
            }
        }

        if (
		UnityEngine.Input.GetKeyDown(KeyCode.Return) || keyboardActions.jump.WasPressed || keyboardActions.fire.WasPressed ||
				gamepadActions.jump.WasPressed || gamepadActions.fire.WasPressed)
        {
			// Objects without an OnClick handler ignore the message; with no selection nothing is sent.
			if (UICamera.selectedObject != null)
				UICamera.selectedObject.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        }

		if (keyboardActions.move.WasReleased) {
			ReleaseMove(); //reset
		}

		if (keyboardActions.move) 
		{
			MoveTwoAxis(keyboardActions.move);
		}


		if (gamepadActions.move.WasReleased) {
			ReleaseMove(); //reset
		}
		
		if (gamepadActions.move) 
		{
			MoveTwoAxis(gamepadActions.move);
		}
    }
	
	private static void MoveTwoAxis(PlayerTwoAxisAction move) {
		// With no selection there is nothing to send the arrow keys to.
		if (UICamera.selectedObject == null)
			return;
		//Range -1 .. 0 .. +1, absolute values are between 0 and 1 
		float axisX = Math.Abs(move.X), axisY = Math.Abs(move.Y);

		if(yAchsisWasPressed){
			if(0f<move.Y && move.Y<0.5f || 0f>move.Y && move.Y>-0.5f )
			{	
				ReleaseMove();
			}
		}
		
		if(xAchsisWasPressed){
			if(0f<move.X && move.X<0.5f || 0f>move.X && move.X>-0.5f )
			{
				ReleaseMove();
			}
		}

		// Diagonals such as 0.7 and 0.7 send nothing, because a direction needs its own axis above
		// 0.5 and the other below it.
		if(axisX<0.5 && axisY>0.5 && !yAchsisWasPressed){
			yAchsisWasPressed = true;
			if(move.Y>0)	//UP
			{	
				// The scheme is set to Controller before each arrow key so NGUI treats the
				// navigation as controller input.
				UICamera.currentScheme = UICamera.ControlScheme.Controller;
				UICamera.selectedObject.SendMessage("OnKey", KeyCode.UpArrow, SendMessageOptions.DontRequireReceiver);
			}
			if(move.Y<0)	//DOWN
			{
				UICamera.currentScheme = UICamera.ControlScheme.Controller;
				UICamera.selectedObject.SendMessage("OnKey", KeyCode.DownArrow, SendMessageOptions.DontRequireReceiver);
			}
		}
		if(axisY<0.5 && axisX>0.5 && !xAchsisWasPressed){
			xAchsisWasPressed = true;
			if(move.X>0)	//RIGHT
			{	
				UICamera.currentScheme = UICamera.ControlScheme.Controller;
				UICamera.selectedObject.SendMessage("OnKey", KeyCode.RightArrow, SendMessageOptions.DontRequireReceiver);
			}
			if(move.X<0)	//LEFT
			{
				UICamera.currentScheme = UICamera.ControlScheme.Controller;
				UICamera.selectedObject.SendMessage("OnKey", KeyCode.LeftArrow, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	private static void ReleaseMove() {
		// Both latches clear together, so a drop on one axis, or a release on either device,
		// re-arms both directions.
		if(yAchsisWasPressed)
		{
			yAchsisWasPressed = false;
		}
		
		if(xAchsisWasPressed)
		{
			xAchsisWasPressed = false;
		}
	}
}
