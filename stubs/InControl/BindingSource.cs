// Replacement for InControl's binding sources: what an action is bound to, a key (KeyBindingSource) or a device
// control (DeviceBindingSource), compared by value, with the names shown to the player.
using System;
using System.Linq;

namespace InControl
{
	public abstract class BindingSource : IEquatable<BindingSource>
	{
		internal PlayerAction boundTo;

		public abstract string Name { get; }
		public abstract string DeviceName { get; }

		internal abstract float GetValue(InputDevice device, bool lastFrame);

		// The stand-in's own saved form: "Key:LeftShift+A" or "Device:Action1".
		internal abstract string Save();

		internal static BindingSource Load(string text)
		{
			string[] parts = text.Split(':');
			if (parts.Length != 2) return null;
			if (parts[0] == "Device")
			{
				InputControlType control;
				return Enum.TryParse(parts[1], out control) ? new DeviceBindingSource(control) : null;
			}
			Key[] keys = parts[1].Split('+').Select(s => { Key key; return Enum.TryParse(s, out key) ? key : Key.None; }).ToArray();
			return parts[0] == "Key" && !keys.Contains(Key.None) ? new KeyBindingSource(keys) : null;
		}

		public abstract bool Equals(BindingSource other);
		public override bool Equals(object other) { return Equals(other as BindingSource); }
		public override int GetHashCode() { return Save().GetHashCode(); }

		public static bool operator ==(BindingSource a, BindingSource b)
		{
			return ReferenceEquals(a, b) || (!ReferenceEquals(a, null) && a.Equals(b));
		}

		public static bool operator !=(BindingSource a, BindingSource b) { return !(a == b); }
	}

	public class KeyBindingSource : BindingSource
	{
		readonly Key[] keys;

		public KeyBindingSource(params Key[] keys) { this.keys = keys.Distinct().OrderBy(k => k).ToArray(); }

		public override string Name { get { return string.Join(" + ", keys.Select(KeyInfo.Name)); } }
		public override string DeviceName { get { return "Keyboard"; } }

		// Down while all its keys are held; keys are read whatever the device.
		internal override float GetValue(InputDevice device, bool lastFrame)
		{
			return keys.Length > 0 && keys.All(k => InputManager.KeyHeld(k, lastFrame)) ? 1f : 0f;
		}

		internal override string Save() { return "Key:" + string.Join("+", keys); }

		public override bool Equals(BindingSource other)
		{
			KeyBindingSource key = other as KeyBindingSource;
			return (object)key != null && key.keys.SequenceEqual(keys);
		}
	}

	public class DeviceBindingSource : BindingSource
	{
		readonly InputControlType control;

		public DeviceBindingSource(InputControlType control) { this.control = control; }

		public override string Name { get { return KeyInfo.Spaced(control.ToString()); } }

		public override string DeviceName
		{
			get
			{
				InputDevice device = (object)boundTo == null ? null : boundTo.Owner.Device;
				return device == null ? "Controller" : device.Name;
			}
		}

		// The control of the action set's device, or of the active device when the set has none.
		internal override float GetValue(InputDevice device, bool lastFrame)
		{
			if (device == null) return 0f;
			InputControl c = device.GetControl(control);
			return lastFrame ? c.LastValue : c.Value;
		}

		internal override string Save() { return "Device:" + control; }

		public override bool Equals(BindingSource other)
		{
			DeviceBindingSource device = other as DeviceBindingSource;
			return (object)device != null && device.control == control;
		}
	}
}
