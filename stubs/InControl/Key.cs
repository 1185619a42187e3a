// Replacement for InControl's Key: keyboard keys as bindings name them, each read through Unity's Input by its KeyCode.
using System;
using System.Text;
using UnityEngine;

namespace InControl
{
	public enum Key
	{
		None,
		A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Key0, Key1, Key2, Key3, Key4, Key5, Key6, Key7, Key8, Key9,
		LeftArrow, RightArrow, UpArrow, DownArrow,
		Space, Return, Escape, Backspace, Tab, Delete, Insert, Home, End, PageUp, PageDown,
		F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		Backquote, Minus, Equals, LeftBracket, RightBracket, Backslash, Semicolon, Quote, Comma, Period, Slash,
		Pad0, Pad1, Pad2, Pad3, Pad4, Pad5, Pad6, Pad7, Pad8, Pad9,
		PadEnter, PadPlus, PadMinus, PadMultiply, PadDivide, PadPeriod,
		LeftShift, RightShift, LeftControl, RightControl, LeftAlt, RightAlt
	}

	// The stand-in's own table from Key to KeyCode and to the name shown for a binding.
	internal static class KeyInfo
	{
		internal static readonly Key[] All = (Key[])Enum.GetValues(typeof(Key));
		static readonly KeyCode[] codes = new KeyCode[All.Length];

		static KeyInfo()
		{
			foreach (Key key in All)
			{
				string name = key.ToString();
				if (name.StartsWith("Key")) name = "Alpha" + name.Substring(3);
				else if (name.StartsWith("Pad")) name = "Keypad" + name.Substring(3);
				else if (key == Key.Backquote) name = "BackQuote";
				KeyCode code;
				codes[(int)key] = Enum.TryParse(name, out code) ? code : KeyCode.None;
			}
		}

		internal static bool IsHeld(Key key) { return key != Key.None && Input.GetKey(codes[(int)key]); }

		// "LeftArrow" reads "Left Arrow", "Key1" reads "1", "Pad1" reads "Pad 1".
		internal static string Name(Key key)
		{
			string name = key.ToString();
			if (name.StartsWith("Key")) return name.Substring(3);
			return Spaced(name);
		}

		internal static string Spaced(string name)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < name.Length; i++)
			{
				if (i > 0 && char.IsLower(name[i - 1]) && (char.IsUpper(name[i]) || char.IsDigit(name[i]))) sb.Append(' ');
				sb.Append(name[i]);
			}
			return sb.ToString();
		}
	}
}
