/*
 * An InControl custom device profile that presents keyboard keys as a device named "Keyboard" on
 * Windows, Mac and Linux, mapping the keys onto standard gamepad controls. CCPlayerActions
 * compares against that exact device name to choose keyboard defaults and keyboard binding
 * storage, so Name must keep this value.
 */
using UnityEngine;
using InControl;


public class KeyboardProfile : CustomInputDeviceProfile
{
    public KeyboardProfile()
    {
        Name = "Keyboard";
        Meta = "A keyboard profile.";

        SupportedPlatforms = new[]
        {
            "Windows",
            "Mac",
            "Linux"
        };

        // Full sensitivity with a zero lower and full upper dead zone passes key values through
        // across the whole range.
        Sensitivity = 1.0f;
        LowerDeadZone = 0.0f;
        UpperDeadZone = 1.0f;

        // Space goes to Action1, Q or Return to Action3, Backspace to Action2, and Tab or R to
        // Action4. These targets match the gamepad defaults for jump, fire, back and skin select.
        // Menu targets InputControlType.Menu, not Start.
        ButtonMappings = new[] {
            new InputControlMapping {
                Handle = "Jump",
                Target = InputControlType.Action1,
                Source = KeyCodeButton( KeyCode.Space )
            },
            new InputControlMapping {
                Handle = "Fire",
                Target = InputControlType.Action3,
                Source = KeyCodeButton ( KeyCode.Q, KeyCode.Return )
            },
            new InputControlMapping() {
                Handle = "Back",
                Target = InputControlType.Action2,
                Source = KeyCodeButton ( KeyCode.Backspace )
            },
            new InputControlMapping() {
                Handle = "Skin Select",
                Target = InputControlType.Action4,
                Source = KeyCodeButton ( KeyCode.Tab, KeyCode.R )
            },
            new InputControlMapping() {
                Handle = "Menu",
                Target = InputControlType.Menu,
                Source = KeyCodeButton ( KeyCode.Escape )
            }
        };

        AnalogMappings = new[] {
            new InputControlMapping {
                // Arrow keys feed the D-pad controls rather than the left stick.
                Handle = "Left",
                Target = InputControlType.DPadLeft,
                Source = KeyCodeButton( KeyCode.LeftArrow )
            },
            new InputControlMapping() {
                Handle = "Right",
                Target = InputControlType.DPadRight,
                Source = KeyCodeButton( KeyCode.RightArrow )
            },
            new InputControlMapping() {
                Handle = "Up",
                Target = InputControlType.DPadUp,
                Source = KeyCodeButton( KeyCode.UpArrow )
            },
            new InputControlMapping() {
                Handle = "Down",
                Target = InputControlType.DPadDown,
                Source = KeyCodeButton( KeyCode.DownArrow )
            }

        };
    }
}
