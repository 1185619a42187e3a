// Replacement for InControl's InputControlType: the controls of a device (pad layout), by kind.
namespace InControl
{
	public enum InputControlType
	{
		None,
		LeftStickUp, LeftStickDown, LeftStickLeft, LeftStickRight, LeftStickButton,
		RightStickUp, RightStickDown, RightStickLeft, RightStickRight, RightStickButton,
		DPadUp, DPadDown, DPadLeft, DPadRight,
		LeftTrigger, RightTrigger, LeftBumper, RightBumper,
		Action1, Action2, Action3, Action4,
		Back, Start, Select, System, Options, Pause, Menu,
		// Axes: -1..1, each kept in step with its pair of directions above.
		LeftStickX, LeftStickY, RightStickX, RightStickY, DPadX, DPadY
	}
}
