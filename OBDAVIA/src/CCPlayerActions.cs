/*
 * Defines the game's bindable actions for one device on top of InControl's PlayerActionSet. The
 * constructor creates the actions and a two-axis move built from the four directions. It then adds
 * keyboard, touch or gamepad defaults depending on the device, sets the listening rules, and loads
 * any saved bindings over the defaults. The device kind chosen by isKeyboardDevice decides whether
 * load and save use the keyboard store or the gamepad store. Action names are the text shown on
 * the rebinding screen.
 */
using UnityEngine;
using InControl;

public class CCPlayerActions : PlayerActionSet {

    public PlayerAction jump;
    public PlayerAction fire;
    public PlayerAction back;
    public PlayerAction skinSelect;
    public PlayerAction menu;
    public PlayerAction restartQuick;
    public PlayerAction tabLeft;
    public PlayerAction tabRight;

    public PlayerAction left;
    public PlayerAction right;
    public PlayerAction up;
    public PlayerAction down;

    public PlayerTwoAxisAction move;

    /// <summary>
    /// Read only when no device is assigned, so a device-less set such as the rebinding screen's
    /// can pick keyboard defaults and storage.
    /// </summary>
    private bool isKeyboardBindingForRebindOnly;

    public CCPlayerActions(InputDevice inputDevice):this(inputDevice, false)
    {

    }

    public CCPlayerActions(InputDevice inputDevice, bool isKeyboardBindingForRebindOnly)
    {
        Device = inputDevice;
        this.isKeyboardBindingForRebindOnly = isKeyboardBindingForRebindOnly;

        up = CreatePlayerAction("Move Up");
        left = CreatePlayerAction("Move Left");
        down = CreatePlayerAction("Move Down");
        right = CreatePlayerAction("Move Right");

        // Argument order is negative X, positive X, negative Y, positive Y, so left and down read
        // as -1 and right and up read as +1.
        move = CreateTwoAxisPlayerAction(left, right, down, up);

        jump = CreatePlayerAction("Jump [Submit]");
        fire = CreatePlayerAction("Fire [Submit]");
        skinSelect = CreatePlayerAction("Skin Select");
        back = CreatePlayerAction("Back [Cancel]");
        menu = CreatePlayerAction("Menu [Cancel]");
        restartQuick = CreatePlayerAction("Restart Quick");
        tabLeft = CreatePlayerAction("Left Tab");
        tabRight = CreatePlayerAction("Right Tab");
        
        // Defaults go in before saved bindings are loaded over them. They are also what Reset on
        // the rebinding screen returns to.
        SetKeyBinding();
        
        // Limits each action to one binding per device type, and the same input cannot be bound to
        // two actions in this set.
        ListenOptions.MaxAllowedBindingsPerType = 1;
        ListenOptions.AllowDuplicateBindingsPerSet = false;
    
        LoadBindingsFromPlayerPrefs();
    }

    /// <summary>
    /// A device is recognised as a keyboard by its exact name. Without a device the flag decides,
    /// so new CCPlayerActions(null, true) counts as keyboard and new CCPlayerActions(null) as
    /// gamepad.
    /// </summary>
    private bool isKeyboardDevice () {
        if (Device == null) {
            return isKeyboardBindingForRebindOnly;
        }
        return Device.Name.Equals ("Keyboard");
    }

    /// <summary>
    /// A null device is never touch, so a device-less set ends up with keyboard or gamepad
    /// defaults.
    /// </summary>
    private bool isTouchDevice()
    {
        if (Device != null)
        {
            return Device.Name.Equals("TouchDevice");
        }
        return false;
    }

    private void SetKeyBinding() {

        if (isKeyboardDevice ()) {
            SetKeyboardKeyBinding ();
        } else if (isTouchDevice ()) {
            SetTouchKeyBinding ();
        } else {
            SetGamepadKeyBinding ();
        }
    }

    /// <summary>
    /// Only jump, fire, left, right and down get touch defaults. Up and every other action stay
    /// unbound.
    /// </summary>
    private void SetTouchKeyBinding()
    {
        jump.AddDefaultBinding(InputControlType.Action2);
        fire.AddDefaultBinding(InputControlType.Action1);
        left.AddDefaultBinding(InputControlType.DPadLeft);
        right.AddDefaultBinding(InputControlType.DPadRight);
        down.AddDefaultBinding(InputControlType.DPadDown);
    }

    private void SetKeyboardKeyBinding() {
        jump.AddDefaultBinding( Key.Space );
        fire.AddDefaultBinding( Key.Q );
        back.AddDefaultBinding( Key.Backspace );
        skinSelect.AddDefaultBinding( Key.Tab );
        menu.AddDefaultBinding( Key.Escape );

        restartQuick.AddDefaultBinding( Key.R );
        tabLeft.AddDefaultBinding( Key.Key1 );
        tabRight.AddDefaultBinding( Key.Key2 );

        left.AddDefaultBinding( Key.LeftArrow );
        right.AddDefaultBinding( Key.RightArrow );
        down.AddDefaultBinding( Key.DownArrow );
        up.AddDefaultBinding( Key.UpArrow );
    }

    private void SetGamepadKeyBinding() {
        //Not seted default buttons: Select

        jump.AddDefaultBinding( InputControlType.Action1 );
        fire.AddDefaultBinding( InputControlType.Action3 );
        back.AddDefaultBinding ( InputControlType.Action2 );
        skinSelect.AddDefaultBinding ( InputControlType.Action4 );
        menu.AddDefaultBinding( InputControlType.Start );
        restartQuick.AddDefaultBinding( InputControlType.Back );
        tabLeft.AddDefaultBinding( InputControlType.LeftBumper );
        tabRight.AddDefaultBinding( InputControlType.RightBumper );

        // Gamepad directions use the left stick, not the D-pad.
        left.AddDefaultBinding( InputControlType.LeftStickLeft );
        right.AddDefaultBinding( InputControlType.LeftStickRight );
        down.AddDefaultBinding( InputControlType.LeftStickDown );
        up.AddDefaultBinding( InputControlType.LeftStickUp );
    }

    /// <summary>
    /// A keyboard set reads the keyboard JSON, and every other set, touch included, reads the
    /// gamepad JSON. A null result means nothing is stored, so the defaults stay.
    /// </summary>
    public void LoadBindingsFromPlayerPrefs() {
        string Json;
        if (isKeyboardDevice ()) {
            Json = CCDataManager.LoadKeyboardBindings ();
        } else {
            Json = CCDataManager.LoadGamepadBindings ();
        }

        if ( Json != null)
            Load(Json);
    }

    /// <summary>
    /// Writes the full serialized set to the same store that LoadBindingsFromPlayerPrefs reads for
    /// this device kind.
    /// </summary>
    public void SaveBindingsToPlayerPrefs() {
        if (isKeyboardDevice ()) {
            CCDataManager.SaveKeyboardBindings (Save ());
        } else {
            CCDataManager.SaveGamepadBindings (Save ());
        }
    }
}
