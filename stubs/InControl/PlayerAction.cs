// Replacement for InControl's PlayerAction and PlayerTwoAxisAction: actions of a PlayerActionSet, valued from their
// bindings on the set's device (or the active one) for this frame and the last, and able to listen for a new binding.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using UnityEngine;

namespace InControl
{
	public class PlayerAction : OneAxisInputControl
	{
		readonly List<BindingSource> bindings = new List<BindingSource>();
		readonly List<BindingSource> defaultBindings = new List<BindingSource>();
		int listenStartFrame;

		public string Name { get; private set; }
		public PlayerActionSet Owner { get; private set; }
		public ReadOnlyCollection<BindingSource> Bindings { get { return bindings.AsReadOnly(); } }

		internal PlayerAction(string name, PlayerActionSet owner)
		{
			Name = name;
			Owner = owner;
		}

		public void AddDefaultBinding(params Key[] keys) { AddDefaultBinding(new KeyBindingSource(keys)); }

		public void AddDefaultBinding(InputControlType control) { AddDefaultBinding(new DeviceBindingSource(control)); }

		void AddDefaultBinding(BindingSource binding)
		{
			if (!defaultBindings.Contains(binding)) defaultBindings.Add(binding);
			if (!bindings.Contains(binding)) AddBinding(binding);
		}

		void AddBinding(BindingSource binding)
		{
			binding.boundTo = this;
			bindings.Add(binding);
		}

		internal void SetBindings(IEnumerable<BindingSource> newBindings)
		{
			bindings.Clear();
			foreach (BindingSource binding in newBindings)
				if (!bindings.Contains(binding)) AddBinding(binding);
		}

		internal void ResetBindings() { SetBindings(defaultBindings); }

		internal override float RawValue { get { return Evaluate(false); } }
		internal override float LastRawValue { get { return Evaluate(true); } }

		float Evaluate(bool lastFrame)
		{
			InputDevice device = Owner.Device ?? InputManager.ActiveDevice;
			float value = 0f;
			foreach (BindingSource binding in bindings)
			{
				float v = binding.GetValue(device, lastFrame);
				if (Math.Abs(v) > Math.Abs(value)) value = v;
			}
			return value;
		}

		// From the next frame on, the first key or control of the set's device (or the active one) to go down is
		// offered to the set's ListenOptions.OnBindingFound; if that takes it, it is bound and OnBindingAdded is told.
		public void ListenForBinding()
		{
			foreach (PlayerAction other in Owner.Actions) other.StopListeningForBinding();
			listenStartFrame = Time.frameCount;
			InputManager.listening.Add(this);
		}

		public void StopListeningForBinding() { InputManager.listening.Remove(this); }

		internal void DetectBinding()
		{
			if (Time.frameCount <= listenStartFrame) return;
			BindingSource found = InputManager.FindNewPress(Owner.Device ?? InputManager.ActiveDevice);
			if (found == null) return;
			BindingListenOptions options = Owner.ListenOptions;
			// Refused by the game: listening goes on unless the game stopped it.
			if (options.OnBindingFound != null && !options.OnBindingFound(this, found)) return;
			StopListeningForBinding();
			// Already bound here, or to another action of the set when the set allows no duplicates: nothing changes.
			if (bindings.Contains(found)) return;
			if (!options.AllowDuplicateBindingsPerSet && Owner.Actions.Any(a => a.bindings.Contains(found))) return;
			AddBinding(found);
			if (options.MaxAllowedBindingsPerType > 0)
				while (bindings.Count(b => b.GetType() == found.GetType()) > options.MaxAllowedBindingsPerType)
					bindings.Remove(bindings.First(b => b.GetType() == found.GetType()));
			options.OnBindingAdded?.Invoke(this, found);
		}
	}

	public class PlayerTwoAxisAction
	{
		readonly PlayerAction negativeX, positiveX, negativeY, positiveY;

		internal PlayerTwoAxisAction(PlayerAction negativeX, PlayerAction positiveX, PlayerAction negativeY, PlayerAction positiveY)
		{
			this.negativeX = negativeX;
			this.positiveX = positiveX;
			this.negativeY = negativeY;
			this.positiveY = positiveY;
		}

		public float X { get { return Axis(negativeX.Value, positiveX.Value); } }
		public float Y { get { return Axis(negativeY.Value, positiveY.Value); } }
		public bool IsPressed { get { return X != 0f || Y != 0f; } }
		public bool WasPressed { get { return IsPressed && !LastIsPressed; } }
		public bool WasReleased { get { return !IsPressed && LastIsPressed; } }

		bool LastIsPressed
		{
			get { return Axis(negativeX.LastValue, positiveX.LastValue) != 0f || Axis(negativeY.LastValue, positiveY.LastValue) != 0f; }
		}

		static float Axis(float negative, float positive) { return Math.Clamp(positive - negative, -1f, 1f); }

		public static implicit operator bool(PlayerTwoAxisAction action) { return (object)action != null && action.IsPressed; }
	}
}
