// Replacement for InControl's OneAxisInputControl and InputControl: one value per frame with last frame's value,
// dead zones, and the pressed/released state read from them.
using System;

namespace InControl
{
	public abstract class OneAxisInputControl
	{
		public float LowerDeadZone = 0f;
		public float UpperDeadZone = 1f;

		internal abstract float RawValue { get; }
		internal abstract float LastRawValue { get; }

		public float Value { get { return ApplyDeadZones(RawValue); } }
		public float LastValue { get { return ApplyDeadZones(LastRawValue); } }
		public bool IsPressed { get { return Value != 0f; } }
		public bool WasPressed { get { return IsPressed && LastValue == 0f; } }
		public bool WasReleased { get { return !IsPressed && LastValue != 0f; } }

		float ApplyDeadZones(float value)
		{
			float size = Math.Abs(value);
			if (size <= LowerDeadZone) return 0f;
			if (size >= UpperDeadZone) return Math.Sign(value);
			return Math.Sign(value) * (size - LowerDeadZone) / (UpperDeadZone - LowerDeadZone);
		}

		/// <summary>
		/// A null control reads as not pressed (and as 0 below) in this stub, while InControl's
		/// conversions read the instance directly and so throw on null.
		/// </summary>
		public static implicit operator bool(OneAxisInputControl control) { return (object)control != null && control.IsPressed; }
		public static implicit operator float(OneAxisInputControl control) { return (object)control == null ? 0f : control.Value; }
	}

	public class InputControl : OneAxisInputControl
	{
		internal static readonly InputControl Null = new InputControl(InputControlType.None);

		internal readonly InputControlType target;
		internal float hostValue;
		internal float value;
		internal float lastValue;

		internal InputControl(InputControlType target) { this.target = target; }

		internal override float RawValue { get { InputManager.EnsureUpdated(); return value; } }
		internal override float LastRawValue { get { InputManager.EnsureUpdated(); return lastValue; } }
	}
}
