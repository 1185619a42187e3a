/*
 * Connects InControl devices and the on-screen touch buttons to players. On mobile, Start turns on
 * the five touch buttons and restarts the TouchManager; on other platforms, Update only watches
 * for known devices that are not yet bound to a player and spawns a player when one of them
 * presses any button. HandleInputForJoinedPlayer turns a bound device's buttons and sticks into
 * player actions and overlay requests. After any device detaches, players are rebound to matching
 * devices, those left without one are removed, and the saved controller assignments are rewritten.
 * The pause and resume hooks move the touch buttons between UI layers.
 */
using UnityEngine;
using System.Collections.Generic;
using InControl;

public class CCInputManager : MonoBehaviour
{
	public UIRoot guiRoot;
	public TouchButtonControl leftButton;
	public TouchButtonControl rightButton;
	public TouchButtonControl downButton;
	public TouchButtonControl actionButton;
	public TouchButtonControl jumpButton;
	
	/// <summary>
	/// Holds the five touch buttons in a fixed order: left, right, down, action, jump.
	/// setTouchButtonScale indexes this list by position, and onPauseButtonsComponent is filled in
	/// the same order.
	/// </summary>
	private List<TouchButtonControl> buttons;
	private List<DisableComponentOnPause> onPauseButtonsComponent;
	private CCPlayer touchDevicePlayer;
	
	void Start ()
	{
        buttons = new List<TouchButtonControl>();
        buttons.Add(leftButton);
        buttons.Add(rightButton);
        buttons.Add(downButton);
        buttons.Add(actionButton);
        buttons.Add(jumpButton);

        onPauseButtonsComponent = new List<DisableComponentOnPause>();
        foreach (TouchButtonControl touchButtonControl in buttons)
        {
            onPauseButtonsComponent.Add(touchButtonControl.GetComponent<DisableComponentOnPause>());
        }
		
		// Disabling and then re-enabling the TouchManager instance runs its enable logic again
		// after ControlsEnabled is set.
		if(IsTouchDevice()){
			Debug.Log("TouchManager.ControlsEnabled");
			TouchManager.ControlsEnabled = true;
            SingletonMonoBehavior<TouchManager>.Instance.enabled = false;
            SingletonMonoBehavior<TouchManager>.Instance.enabled = true;
				
			foreach(TouchButtonControl touchButtonControl in buttons){
				touchButtonControl.gameObject.SetActive(true);
			}
			
		}
		
		// The rebind runs 0.6 s after a device detaches, not inside the detach event.
		InputManager.OnDeviceDetached += (obj) => { Invoke("ConnectionDisconnectionDevicesHack", 0.6f); };

    }

	
	
	/// <summary>
	/// Each player gets the first device with the same Meta string that no earlier player has
	/// claimed. For example, with two identical pads and one unplugged, the first player keeps the
	/// remaining pad and the second player is removed.
	/// </summary>
	void ConnectionDisconnectionDevicesHack()
	{
		List<InputDevice> assignedInputDevices = new List<InputDevice>();
		List<CCPlayer> playerForRemove = new List<CCPlayer>();
			
		// bind inputdevice again to player
		foreach (CCPlayer player in CCGameManager.GetInstance().playerList)
		{
			
			bool isAssigned = false;
			List<InputDevice> availableInputDevice = new List<InputDevice>();
			
			string meta =  player.inputDevice.Meta;
			foreach (InputDevice inputDevice in InputManager.Devices)
			{
				if(meta.Equals(inputDevice.Meta))
				{
					availableInputDevice.Add(inputDevice);
				}	
			}
			
			
			foreach (InputDevice inputDevice in availableInputDevice)
			{
				if(!assignedInputDevices.Contains(inputDevice))
				{
					assignedInputDevices.Add(inputDevice);
					isAssigned = true;
					player.inputDevice = inputDevice;
					CCPlayerController playerController = player.GetComponent<CCPlayerController>();
					playerController.inputDevice = inputDevice;
					playerController.InitValues();
					break;
				}
			}
			
			if(!isAssigned)
			{
				playerForRemove.Add(player);					
			}
				
		}
		
		// Players are removed after the loop, so the player list is not changed while it is being
		// iterated.
		foreach (CCPlayer player in playerForRemove)
		{
			CCGameManager.GetInstance().RemovePlayer(player);
		}
		
		
		
		// Clears all stored controller assignments, then saves one again for each player who
		// remains.
		CCDataManager.ClearControllerForPlayer();
		
		foreach (CCPlayer player in CCGameManager.GetInstance().playerList)
		{
			CCGameManager.GetInstance().SaveControllerForPlayer(player);
		}
	}
	
	public void Update ()
	{
		HandleInput ();
	}
	
	public void UpdateTouchManager ()
	{
		GameObject.Find ("InControl").GetComponent<TouchManager> ().enabled = IsTouchDevice ();
		setTouchButtonScale ();
	}
	
	/// <summary>
	/// On touch platforms, each change of the active device rebinds the first player and their
	/// controller to the new device and re-initialises the controller.
	/// </summary>
	public void UpdateActiveDevice ()
	{
		if (IsTouchDevice ()) {
			InputManager.OnActiveDeviceChanged += (obj) => { 
				touchDevicePlayer = CCGameManager.GetInstance().GetFirstPlayer();
				if(touchDevicePlayer != null && obj != null)
				{
					touchDevicePlayer.inputDevice = obj;
					CCPlayerController playerController = touchDevicePlayer.GetComponent<CCPlayerController>();
					playerController.player = touchDevicePlayer;
					playerController.inputDevice = obj;
					playerController.InitValues();
				}
			};
		}
	}
	
	/// <summary>
	/// Screens over 6 inches get a base size of 20, others 30. Each button is size wide and four
	/// times that tall. With 30, the x offsets are 15, 45 and 75 for left, right and down, and -45
	/// and -15 for action and jump; the y offsets are kept.
	/// </summary>
	public void setTouchButtonScale ()
	{
		int defaultSize = 30;
		int screenInches = CalculateScreenInches ();

		if (screenInches > 6) {
			defaultSize = 20;	
		}
		
		foreach (TouchButtonControl touchButtonControl in buttons) {
			touchButtonControl.button.Size = new Vector2 (defaultSize, 4 * defaultSize);
		}
		
		leftButton.Offset = new Vector2 (0.5f * defaultSize, buttons [0].Offset.y);
		rightButton.Offset = new Vector2 (1.5f * defaultSize, buttons [1].Offset.y);
		downButton.Offset = new Vector2 (2.5f * defaultSize, buttons [2].Offset.y);
		actionButton.Offset = new Vector2 (-1.5f * defaultSize, buttons [3].Offset.y);
		jumpButton.Offset = new Vector2 (-0.5f * defaultSize, buttons [4].Offset.y);
	}
	
	/// <summary>
	/// Divides the pixel diagonal by the DPI and rounds to whole inches. 1920×1080 at 300 DPI gives
	/// about 7.3, which becomes 7. When the DPI is unknown, it returns 0, so the larger default
	/// size is used.
	/// </summary>
	int CalculateScreenInches ()
	{
		double w2 = Screen.width * Screen.width;
		double h2 = Screen.height * Screen.height;
		double diag = System.Math.Sqrt (w2 + h2);
			
		if (Screen.dpi != 0) {
			return (int)System.Math.Round (diag / Screen.dpi);
		}
		return 0;
	}
	
	/// <summary>
	/// Only handles joining: devices already bound to a player are skipped here.
	/// </summary>
	public void HandleInput ()
	{
		if (!IsTouchDevice ()) {
			foreach (InputDevice inputDevice in InputManager.Devices) {
				
				if (inputDevice.IsKnown) {
					CCPlayer player = FindPlayerForInputDevice (inputDevice);
					if (player == null) {
						HandleInputForNotJoinedPlayer (inputDevice);		
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Matches by device reference against the game manager's player list. It returns null when no
	/// player holds the device.
	/// </summary>
	public CCPlayer FindPlayerForInputDevice (InputDevice inputDevice)
	{
		foreach (CCPlayer player in CCGameManager.GetInstance().GetPlayerList()) {
			if (player.inputDevice == inputDevice) {
				return player;				
			}
		}
		return null;
	}
	
	public void HandleInputForNotJoinedPlayer (InputDevice inputDevice)
	{
		if (inputDevice.AnyButton) {
			CCPlayer player = CCGameManager.GetInstance().SpawnPlayer(inputDevice);

			// Remembers the player spawned from the device named "TouchDevice", so setActionType
			// can tell which player the on-screen action button belongs to.
			if(inputDevice.Name == "TouchDevice")
			{
				touchDevicePlayer = player;
			}
		}
	}

	public void HandleInputForJoinedPlayer (CCPlayer player, InputDevice inputDevice)
	{
		inputDevice.LeftStickY.LowerDeadZone = 0.8f;
		inputDevice.LeftStickX.LowerDeadZone = 0.8f;
		if (inputDevice == null || player == null) {
			return;
		}
		
		// The menu button opens the mission overlay in mission mode and the multiplayer overlay in
		// deathmatch, and only while the game is not paused.
		if (inputDevice.MenuWasPressed && !CCGameManager.GetInstance ().paused) {
			if(CCGameManager.GetInstance().gameMode == CCGameManager.GameMode.NORMAL)
			{
				CCGuiManager.GetInstance ().OpenMissionOverlay ();
			}
			
			if(CCGameManager.GetInstance().gameMode == CCGameManager.GameMode.DEATHMATCH)
			{
				CCGuiManager.GetInstance ().OpenMultiplayerOverlay ();								
			}
		}

		// Movement and actions apply only to a player who is ready, spawned and not paused.
		if (player.ready && player.spawned && !CCGameManager.GetInstance ().paused) {

			if (inputDevice.Action1.WasPressed) {
				player.Jump ();
			}
			
			if (inputDevice.Action1.WasReleased) {
				player.JumpRelease ();
			}
			
			if (inputDevice.Action4.WasPressed) {
				if(CCGameManager.GetInstance().gameMode == CCGameManager.GameMode.NORMAL)
				{
					CCGuiManager.GetInstance ().OpenSkinOverlay ();
				}
				
				if(CCGameManager.GetInstance().gameMode == CCGameManager.GameMode.DEATHMATCH)
				{
					CCGuiManager.GetInstance ().OpenMultiplayerOverlay();
				}
			}

			// While shoot is held, the input first goes to any switch that accepts this player,
			// and the shot fires only if none does. Release is sent on every frame where none of
			// the three inputs is pressed.
			if (inputDevice.Action3.IsPressed || inputDevice.RightTrigger.IsPressed || inputDevice.RightBumper.IsPressed) {
				if (!UseSwitch (player)) {
					player.Shoot ();
				}
			} else {
				player.ShootRelease ();
			}
			
			// Pressing DPad down, or pushing the stick below -0.6, drops the player through
			// one-way platforms.
			if (inputDevice.DPadDown.IsPressed || inputDevice.LeftStickY < -0.6f) {
				player.PassThroughOneWayPlatform ();
			}
			
			float xChange = CalculateXAxisChange (inputDevice);
			player.Move (xChange);
		}
	}
	
	/// <summary>
	/// Searches every CCSwitch in the scene on each call and stops at the first that accepts the
	/// player.
	/// </summary>
	bool UseSwitch (CCPlayer player)
	{
		CCSwitch[] switches = FindObjectsOfType (typeof(CCSwitch)) as CCSwitch[];
		foreach (CCSwitch sw in switches) {
			if (sw.PlayerUseSwitch (player)) {
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Converts input into a digital direction of -1, 0 or 1. The stick counts beyond ±0.2, and
	/// right is checked before left.
	/// </summary>
	float CalculateXAxisChange (InputDevice inputDevice)
	{
		if (inputDevice.DPadRight.Value == 1f || inputDevice.LeftStickX > 0.2) {
			return 1f;
		} else if (inputDevice.DPadLeft.Value == 1f || inputDevice.LeftStickX < -0.2) {
			return -1f;
		} else {
			return 0f;
		}
	}
	
	public bool IsTouchDevice ()
	{
		return Application.isMobilePlatform;
	}
	
	
	/// <summary>
	/// Only the touch player's action button changes: SHOOT and SWITCH each load their own sprite
	/// for both the idle and busy states.
	/// </summary>
	public void setActionType(CCPlayer player, ActionType actionType){
		
		if(IsTouchControlPlayer(player))
		{
			switch(actionType)
			{
				case ActionType.SHOOT:
					actionButton.button.IdleSprite = Resources.Load<Sprite>("HUD-A");
					actionButton.button.BusySprite = Resources.Load<Sprite>("HUD-A");
					break;
				case ActionType.SWITCH:
					actionButton.button.IdleSprite = Resources.Load<Sprite>("HUD-B");
					actionButton.button.BusySprite = Resources.Load<Sprite>("HUD-B");
					break;					
			}
					
		}
	}
	
	private bool IsTouchControlPlayer (CCPlayer player)
	{
		return player == touchDevicePlayer;
	}
	
	/// <summary>
	/// The object is activated before its buttons. CustomDisable deactivates the buttons first and
	/// then the object.
	/// </summary>
	public void CustomEnable ()
	{
		this.gameObject.SetActive(true);
		EnableTouchbuttons();
	}
	
	public void CustomDisable ()
	{
		DisableTouchButtons();
		this.gameObject.SetActive(false);
	}
	
	public void DisableTouchButtons ()
	{
		if(IsTouchDevice())
		{
			foreach(TouchButtonControl touchButtonControl in buttons)
			{
				touchButtonControl.gameObject.SetActive(false);
			}
		}
	}
	
	public void EnableTouchbuttons ()
	{
		if(IsTouchDevice())
		{
			foreach(TouchButtonControl touchButtonControl in buttons)
			{
				touchButtonControl.gameObject.SetActive(true);
			}
		}
	}
	
	/// <summary>
	/// On touch platforms, moves each button hierarchy to the "IgnoreUI" layer while paused.
	/// </summary>
	public void OnPause ()
	{

		if (IsTouchDevice()) {
            foreach (DisableComponentOnPause disableComponentOnPause in onPauseButtonsComponent)
            {
				SetLayerRecursively (disableComponentOnPause.gameObject, LayerMask.NameToLayer ("IgnoreUI"));
			}
		}
	}
	
	/// <summary>
	/// Re-runs OnResume on any button whose component is still disabled, then puts the hierarchy
	/// back on the "UI" layer.
	/// </summary>
	public void OnResume ()
	{

		if (IsTouchDevice ()) {
            foreach (DisableComponentOnPause disableComponentOnPause in onPauseButtonsComponent)
            {
                if (!disableComponentOnPause.component.enabled)
                {
                    disableComponentOnPause.OnResume();
                }
				SetLayerRecursively (disableComponentOnPause.gameObject, LayerMask.NameToLayer ("UI"));
			}
		}
	}
	
	/// <summary>
	/// Sets the layer on the object and all of its descendants, skipping null objects.
	/// </summary>
	private void SetLayerRecursively (GameObject obj, int newLayer)
	{
		if (null == obj) {
			return;
		}
		
		obj.layer = newLayer;
		
		foreach (Transform child in obj.transform) {
			if (null == child) {
				continue;
			}
			SetLayerRecursively (child.gameObject, newLayer);
		}
	}
	
}
