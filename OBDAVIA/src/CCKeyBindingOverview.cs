/*
 * Builds the rebinding screen, with one grid row per action of a private action set. A row starts
 * listening through DisableNGUIInput, which shows a popup and turns off both UI cameras so the
 * next input goes to the binding listener. OnBindingFound turns the cameras back on, accepts only
 * the device type being shown, and treats Escape or Start as cancel. Each added binding is saved,
 * every row is refreshed, and the game manager, when set, updates players in a running game.
 */
using UnityEngine;
using TMPro;
using InControl;

[RequireComponent(typeof(UIGrid))]
public class CCKeyBindingOverview : MonoBehaviour {

    public bool showKeyboardBinding = false;
    public CCGameManager gameManager;
    public UICamera uiCamera;
    public CustomInputCamera customInputCamera;
    public GameObject showKeyBindingPrefab;
    public UIPanel bindingPopup;
    public TextMeshPro actionNamePopup;
    private UIGrid grid;
    private CCPlayerActions playerActions;

    void OnEnable()
    {
        DisablePopup();
    }

    void Start() {

        grid = GetComponent<UIGrid>();
        // A null device plus the flag lets this set use keyboard defaults and keyboard storage
        // when showKeyboardBinding is true, and gamepad defaults and storage otherwise.
        playerActions = new CCPlayerActions (null, showKeyboardBinding);

        DisablePopup();

        // Runs for each candidate input while listening, and returning false rejects it. Input is
        // re-enabled first on every path, so even a rejected input gives control back to the menu.
        playerActions.ListenOptions.OnBindingFound = (action, binding) => {
            EnableNGUIInput();

            if (binding is DeviceBindingSource && !showKeyboardBinding) {
                Debug.Log ("GamePad input detected");
            } else if (binding is KeyBindingSource && showKeyboardBinding) {
                Debug.Log ("KeyBoard input detected");
            } else {
                Debug.LogWarning ("Not Supported InputDevice!");
                action.StopListeningForBinding();
                return false;
            }

            // Escape and Start cancel listening, so neither can be bound through this screen.
            if (binding == new KeyBindingSource (Key.Escape) || binding == new DeviceBindingSource (InputControlType.Start)) {
                action.StopListeningForBinding();
                Debug.Log ("Listening aborted");
                return false;
            }

            return true;
        };

        // Saving first means a later reload from stored bindings, as
        // CCPlayerController.UpdateBindings does, picks up the new binding.
        playerActions.ListenOptions.OnBindingAdded += (action, binding) => {
            playerActions.SaveBindingsToPlayerPrefs();
            Debug.Log( action.Name + " added binding... " + binding.DeviceName + ": " + binding.Name);
            UpdateGridChildren();
            UpdatePlayerBindingsIngame();
        };
        foreach(PlayerAction action in playerActions.Actions){
            // Each row gets its action and a back-reference to this overview so a click can call
            // DisableNGUIInput. Reposition re-lays the grid after each child is added.
            GameObject go = NGUITools.AddChild(grid.gameObject, showKeyBindingPrefab);
            CCShowKeyBinding showKeyBinding = go.GetComponent<CCShowKeyBinding> ();
            showKeyBinding.playerAction = action;
            showKeyBinding.keyBindingOverview = this;
            grid.Reposition ();
        }
    }

    /// <summary>
    /// Reset returns every action to the defaults added in the CCPlayerActions constructor, and
    /// those defaults are then saved and shown just as an added binding would be.
    /// </summary>
    public void ResetBindings() {
        playerActions.Reset ();
        playerActions.SaveBindingsToPlayerPrefs();
        UpdateGridChildren();
        UpdatePlayerBindingsIngame();
    }

    /// <summary>
    /// Updates the player bindings from Main Menu while ingame.
    /// </summary>
    private void UpdatePlayerBindingsIngame () {
        if (gameManager != null) {
            gameManager.UpdatePlayerBindingsIngame();
        }
    }

    private void UpdateGridChildren () {
        // Every grid child must carry CCShowKeyBinding, otherwise the call below throws.
        foreach(Transform t in grid.GetChildList()){
            GameObject g = t.gameObject;
            CCShowKeyBinding showKeyBinding = g.GetComponent<CCShowKeyBinding>();
            showKeyBinding.UpdateBindingOverview();
        }
    }

    private void EnableNGUIInput() {
        DisablePopup ();
        customInputCamera.enabled = true;
        uiCamera.enabled = true;
    }

    private void DisablePopup () {
        bindingPopup.gameObject.SetActive (false);
    }

    /// <summary>
    /// The popup names the action being rebound. Disabling both cameras stops NGUI from reacting to
    /// the key the player is about to press.
    /// </summary>
    public void DisableNGUIInput(string actionName) {
        bindingPopup.gameObject.SetActive (true);
        actionNamePopup.text = actionName;
        customInputCamera.enabled = false;
        uiCamera.enabled = false;
    }
}
