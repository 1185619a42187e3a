/*
 * One row of the rebinding screen: it shows an action's name and its bindings, and starts a rebind
 * for that action.
 */
using UnityEngine;
using TMPro;
using InControl;

public class CCShowKeyBinding : MonoBehaviour {
    public TextMeshPro descriptionLabel;
    public TextMeshPro keyLabel;


    [HideInInspector]
    public PlayerAction playerAction;
    [HideInInspector]
    public CCKeyBindingOverview keyBindingOverview;

    // Use this for initialization
    void Start () {
        UpdateBindingOverview();
    }

    public void UpdateBindingOverview() {
        // Joins binding names with commas, for example "A, B". An action with no bindings shows an
        // empty key label.
        string description = playerAction.Name;
        string bindings = string.Empty;

        foreach( BindingSource binding in playerAction.Bindings )
        {
            if (bindings.Length == 0) {
                bindings = binding.Name;
            } else {
                bindings += ", " + binding.Name;
            }
        }

        descriptionLabel.text = description;
        keyLabel.text = bindings;
    }

    public void StartListeningForBinding() {
        // The overview's OnBindingFound undoes this, hiding the popup and re-enabling input once
        // an input arrives.
        keyBindingOverview.DisableNGUIInput(descriptionLabel.text);
        playerAction.ListenForBinding ();

        Debug.Log(playerAction.Name + " start Listening for a Key.");
    }
}
