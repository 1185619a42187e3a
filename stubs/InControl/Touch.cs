// Stand-in for InControl's touch controls and its SingletonMonoBehavior: plain components that keep their settings.
// While the touch manager is enabled with its controls on, a touch device named "TouchDevice" (the name the game
// looks for) is attached; no touches are read: the host drives its controls.
using System;
using UnityEngine;

namespace InControl
{
	public abstract class SingletonMonoBehavior<T> : MonoBehaviour where T : MonoBehaviour
	{
		static T instance;

		public static T Instance
		{
			get
			{
				if (instance == null) instance = FindObjectOfType<T>();
				return instance;
			}
		}
	}

	public class TouchManager : SingletonMonoBehavior<TouchManager>
	{
		public static bool ControlsEnabled { get; set; }

		InputDevice device;

		void OnEnable()
		{
			if (!ControlsEnabled) return;
			device = device ?? new InputDevice("TouchDevice", "TouchDevice");
			InputManager.HostAttachDevice(device);
		}

		void OnDisable()
		{
			if (device != null) InputManager.HostDetachDevice(device);
		}
	}

	[Serializable]
	public class TouchSprite
	{
		public Vector2 Size;
		public Sprite IdleSprite;
		public Sprite BusySprite;
	}

	public class TouchButtonControl : MonoBehaviour
	{
		public TouchSprite button = new TouchSprite();
		public Vector2 Offset;
	}
}
