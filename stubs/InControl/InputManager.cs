// Replacement for InControl's InputManager: the attached devices, the active one (the last to have a control go
// down) and their events. State is brought up to date once a frame, on the first read in that frame (so scripts
// see this frame's input in their Update), and at the latest at the engine's frame tick, where actions that are
// listening for a binding also look for a new key or control.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using UnityEngine;

namespace InControl
{
	public static class InputManager
	{
		static readonly List<InputDevice> devices = new List<InputDevice>();
		static readonly ReadOnlyCollection<InputDevice> readOnlyDevices = devices.AsReadOnly();
		static readonly List<Type> hiddenProfiles = new List<Type>();
		internal static readonly List<PlayerAction> listening = new List<PlayerAction>();
		static InputDevice activeDevice = InputDevice.Null;
		static bool[] keysHeld = new bool[KeyInfo.All.Length];
		static bool[] keysHeldLast = new bool[KeyInfo.All.Length];
		static int updatedFrame = int.MinValue;
		static int listenedFrame = int.MinValue;

		public static event Action<InputDevice> OnDeviceAttached;
		public static event Action<InputDevice> OnDeviceDetached;
		public static event Action<InputDevice> OnActiveDeviceChanged;

		static InputManager() { UnityHost.FrameTick += OnFrameTick; }

		public static ReadOnlyCollection<InputDevice> Devices { get { EnsureUpdated(); return readOnlyDevices; } }

		public static InputDevice ActiveDevice { get { EnsureUpdated(); return activeDevice; } }

		public static void HideDevicesWithProfile(Type type)
		{
			if (!hiddenProfiles.Contains(type)) hiddenProfiles.Add(type);
			devices.RemoveAll(d => d.profileType == type);
			if (activeDevice.profileType == type) activeDevice = InputDevice.Null;
		}

		// The stand-in's own: a device is plugged in (not listed if its profile is hidden).
		public static void HostAttachDevice(InputDevice device)
		{
			if (device == null || devices.Contains(device) || hiddenProfiles.Contains(device.profileType)) return;
			devices.Add(device);
			OnDeviceAttached?.Invoke(device);
		}

		// The stand-in's own: a device is unplugged. An active device that goes leaves none active, without an event.
		public static void HostDetachDevice(InputDevice device)
		{
			if (!devices.Remove(device)) return;
			if (activeDevice == device) activeDevice = InputDevice.Null;
			OnDeviceDetached?.Invoke(device);
		}

		// The stand-in's own: forgets devices, hidden profiles, listeners and event handlers (between test runs).
		public static void HostReset()
		{
			devices.Clear();
			hiddenProfiles.Clear();
			listening.Clear();
			activeDevice = InputDevice.Null;
			OnDeviceAttached = null;
			OnDeviceDetached = null;
			OnActiveDeviceChanged = null;
			keysHeld = new bool[KeyInfo.All.Length];
			keysHeldLast = new bool[KeyInfo.All.Length];
			updatedFrame = listenedFrame = int.MinValue;
			TouchManager.ControlsEnabled = false;
		}

		// Attaches a device for each named custom profile (InControlManager's list) that runs on this platform
		// and has none yet.
		internal static void SetupCustomProfiles(IEnumerable<string> profileNames)
		{
			foreach (string name in profileNames)
			{
				Type type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name, false)).FirstOrDefault(t => t != null);
				if (type == null || !typeof(CustomInputDeviceProfile).IsAssignableFrom(type) || devices.Any(d => d.profileType == type)) continue;
				CustomInputDeviceProfile profile = (CustomInputDeviceProfile)Activator.CreateInstance(type);
				if (profile.IsSupportedOnThisPlatform()) HostAttachDevice(new InputDevice(profile));
			}
		}

		internal static void EnsureUpdated()
		{
			if (updatedFrame == Time.frameCount) return;
			updatedFrame = Time.frameCount;
			bool[] swap = keysHeldLast;
			keysHeldLast = keysHeld;
			keysHeld = swap;
			foreach (Key key in KeyInfo.All) keysHeld[(int)key] = KeyInfo.IsHeld(key);
			InputDevice newActive = activeDevice;
			foreach (InputDevice device in devices)
			{
				device.UpdateState();
				if (device != activeDevice && device.NewlyPressed() != InputControlType.None) newActive = device;
			}
			if (newActive != activeDevice)
			{
				activeDevice = newActive;
				OnActiveDeviceChanged?.Invoke(newActive);
			}
		}

		internal static bool KeyHeld(Key key, bool lastFrame)
		{
			EnsureUpdated();
			return (lastFrame ? keysHeldLast : keysHeld)[(int)key];
		}

		// A key that went down this frame, else a control of the device that did.
		internal static BindingSource FindNewPress(InputDevice device)
		{
			foreach (Key key in KeyInfo.All)
				if (key != Key.None && keysHeld[(int)key] && !keysHeldLast[(int)key]) return new KeyBindingSource(key);
			InputControlType control = device == null ? InputControlType.None : device.NewlyPressed();
			return control == InputControlType.None ? null : new DeviceBindingSource(control);
		}

		static void OnFrameTick()
		{
			EnsureUpdated();
			if (listenedFrame == Time.frameCount) return;
			listenedFrame = Time.frameCount;
			foreach (PlayerAction action in listening.ToArray())
				if (listening.Contains(action)) action.DetectBinding();
		}
	}
}
