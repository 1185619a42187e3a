// Replacement for InControl's device profiles: CustomInputDeviceProfile (a game-defined device whose controls are
// mapped from Unity keys, as the game's KeyboardProfile does), its mappings and sources, and the marker type of
// devices Unity reports without a profile.
using System;
using System.Linq;
using UnityEngine;

namespace InControl
{
	public interface InputControlSource
	{
		float GetValue(InputDevice inputDevice);
	}

	public class InputControlMapping
	{
		public string Handle;
		public InputControlType Target;
		public InputControlSource Source;
	}

	public abstract class CustomInputDeviceProfile
	{
		public string Name { get; protected set; }
		public string Meta { get; protected set; }
		public string[] SupportedPlatforms { get; protected set; }
		public float Sensitivity { get; protected set; } = 1f;
		public float LowerDeadZone { get; protected set; }
		public float UpperDeadZone { get; protected set; } = 1f;
		public InputControlMapping[] ButtonMappings { get; protected set; }
		public InputControlMapping[] AnalogMappings { get; protected set; }

		// A button that is down while any of the keys is held.
		protected static InputControlSource KeyCodeButton(params KeyCode[] keyCodes) { return new KeyCodeButtonSource(keyCodes); }

		internal bool IsSupportedOnThisPlatform()
		{
			string platform = Application.platform.ToString();
			if (platform.StartsWith("OSX")) platform = "Mac OS X";
			else if (platform == "IPhonePlayer") platform = "iOS";
			return SupportedPlatforms == null || SupportedPlatforms.Any(p => platform.IndexOf(p, StringComparison.OrdinalIgnoreCase) >= 0);
		}

		sealed class KeyCodeButtonSource : InputControlSource
		{
			readonly KeyCode[] keyCodes;

			internal KeyCodeButtonSource(KeyCode[] keyCodes) { this.keyCodes = keyCodes; }

			public float GetValue(InputDevice inputDevice) { return keyCodes.Any(Input.GetKey) ? 1f : 0f; }
		}
	}

	// Devices that Unity sees but no profile knows carry this profile (see InputManager.HideDevicesWithProfile).
	public class UnknownUnityDeviceProfile
	{
	}
}
