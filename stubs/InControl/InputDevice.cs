// Replacement for InControl's InputDevice: a pad or the keyboard as a set of controls. A device made from a custom
// profile (the game's KeyboardProfile) reads its controls from Unity's Input keys through the profile's mappings;
// any other device's controls are set by the host (HostSetControl, the stand-in's own). State moves on once a frame.
using System;

namespace InControl
{
	public class InputDevice
	{
		static readonly int controlCount = Enum.GetValues(typeof(InputControlType)).Length;
		static readonly InputControlType[] buttons =
		{
			InputControlType.Action1, InputControlType.Action2, InputControlType.Action3, InputControlType.Action4,
			InputControlType.LeftBumper, InputControlType.RightBumper, InputControlType.LeftTrigger, InputControlType.RightTrigger,
			InputControlType.LeftStickButton, InputControlType.RightStickButton, InputControlType.Back, InputControlType.Start,
			InputControlType.Select, InputControlType.System, InputControlType.Options, InputControlType.Pause, InputControlType.Menu
		};

		public static readonly InputDevice Null = new InputDevice("None", "", false);

		readonly InputControl[] controls = new InputControl[controlCount];
		internal readonly CustomInputDeviceProfile profile;
		internal readonly Type profileType;

		public string Name { get; private set; }
		public string Meta { get; private set; }
		public bool IsKnown { get; private set; }

		// The stand-in's own: a device for the host to attach (InputManager.HostAttachDevice) and drive.
		// An unknown device stands for one that Unity sees without a profile (UnknownUnityDeviceProfile).
		public InputDevice(string name, string meta, bool isKnown = true)
		{
			Name = name;
			Meta = meta;
			IsKnown = isKnown;
			profileType = isKnown ? null : typeof(UnknownUnityDeviceProfile);
			for (int i = 0; i < controlCount; i++) controls[i] = new InputControl((InputControlType)i);
		}

		internal InputDevice(CustomInputDeviceProfile profile) : this(profile.Name, profile.Meta)
		{
			this.profile = profile;
			profileType = profile.GetType();
		}

		// The stand-in's own: sets a control's value (buttons 0 or 1, sticks -1..1), seen from the next frame's update.
		// A stick or pad axis and its two directions stay in step (LeftStickX -1 is LeftStickLeft 1).
		public void HostSetControl(InputControlType type, float value) { controls[(int)type].hostValue = value; }

		public InputControl GetControl(InputControlType type)
		{
			return type == InputControlType.None ? InputControl.Null : controls[(int)type];
		}

		public InputControl Action1 { get { return GetControl(InputControlType.Action1); } }
		public InputControl Action2 { get { return GetControl(InputControlType.Action2); } }
		public InputControl Action3 { get { return GetControl(InputControlType.Action3); } }
		public InputControl Action4 { get { return GetControl(InputControlType.Action4); } }
		public InputControl LeftStickX { get { return GetControl(InputControlType.LeftStickX); } }
		public InputControl LeftStickY { get { return GetControl(InputControlType.LeftStickY); } }
		public InputControl DPadLeft { get { return GetControl(InputControlType.DPadLeft); } }
		public InputControl DPadRight { get { return GetControl(InputControlType.DPadRight); } }
		public InputControl DPadDown { get { return GetControl(InputControlType.DPadDown); } }
		public InputControl RightTrigger { get { return GetControl(InputControlType.RightTrigger); } }
		public InputControl RightBumper { get { return GetControl(InputControlType.RightBumper); } }

		public bool MenuWasPressed
		{
			get
			{
				return GetControl(InputControlType.Menu).WasPressed || GetControl(InputControlType.Start).WasPressed
					|| GetControl(InputControlType.Options).WasPressed || GetControl(InputControlType.Pause).WasPressed;
			}
		}

		// The first button held (not sticks or the pad's arrows); a control that is not pressed when none is.
		public InputControl AnyButton
		{
			get
			{
				foreach (InputControlType type in buttons)
					if (GetControl(type).IsPressed) return GetControl(type);
				return InputControl.Null;
			}
		}

		// Once a frame, from InputManager: last frame's values move back, this frame's are read.
		internal void UpdateState()
		{
			float[] raw = new float[controlCount];
			for (int i = 0; i < controlCount; i++) raw[i] = controls[i].hostValue;
			if (profile != null)
			{
				foreach (InputControlMapping[] mappings in new[] { profile.ButtonMappings, profile.AnalogMappings })
					if (mappings != null)
						foreach (InputControlMapping mapping in mappings)
							raw[(int)mapping.Target] = Math.Max(raw[(int)mapping.Target], mapping.Source.GetValue(this));
			}
			Pair(raw, InputControlType.LeftStickX, InputControlType.LeftStickLeft, InputControlType.LeftStickRight);
			Pair(raw, InputControlType.LeftStickY, InputControlType.LeftStickDown, InputControlType.LeftStickUp);
			Pair(raw, InputControlType.RightStickX, InputControlType.RightStickLeft, InputControlType.RightStickRight);
			Pair(raw, InputControlType.RightStickY, InputControlType.RightStickDown, InputControlType.RightStickUp);
			Pair(raw, InputControlType.DPadX, InputControlType.DPadLeft, InputControlType.DPadRight);
			Pair(raw, InputControlType.DPadY, InputControlType.DPadDown, InputControlType.DPadUp);
			for (int i = 0; i < controlCount; i++)
			{
				controls[i].lastValue = controls[i].value;
				controls[i].value = raw[i];
			}
		}

		static void Pair(float[] raw, InputControlType axis, InputControlType negative, InputControlType positive)
		{
			float value = Math.Clamp(raw[(int)axis] + raw[(int)positive] - raw[(int)negative], -1f, 1f);
			raw[(int)axis] = value;
			raw[(int)negative] = Math.Max(0f, -value);
			raw[(int)positive] = Math.Max(0f, value);
		}

		// A control that went down this frame, as found when listening for a binding or choosing the active device.
		internal InputControlType NewlyPressed()
		{
			for (int i = 1; i < controlCount; i++)
			{
				InputControlType type = (InputControlType)i;
				if (type >= InputControlType.LeftStickX) break;
				if (Math.Abs(controls[i].value) >= 0.5f && Math.Abs(controls[i].lastValue) < 0.5f) return type;
			}
			return InputControlType.None;
		}
	}
}
