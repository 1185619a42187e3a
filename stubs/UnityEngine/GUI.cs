// Stand-in for Unity's immediate-mode GUI (GUI, GUISkin, GUIStyle, GUIStyleState): nothing is
// drawn; GUI.Window runs its window function at once and GUI.Label records the text it would show,
// with the GUI colour, in GUI.drawn (the stand-in's own, for the host to read and clear).
using System.Collections.Generic;

namespace UnityEngine
{
	public class GUIStyleState
	{
		public Color textColor { get; set; }
	}

	public class GUIStyle
	{
		public GUIStyle() { normal = new GUIStyleState(); }

		public GUIStyle(GUIStyle other)
		{
			normal = new GUIStyleState { textColor = other.normal.textColor };
			alignment = other.alignment;
		}

		public GUIStyleState normal { get; set; }
		public TextAnchor alignment { get; set; }
	}

	public sealed class GUISkin : Object
	{
		public GUIStyle label { get; set; } = new GUIStyle();
	}

	public class GUI
	{
		// What a label would show: its place, text and the GUI colour it was drawn with.
		internal struct DrawnLabel
		{
			public Rect rect;
			public string text;
			public Color color;
		}

		internal static readonly List<DrawnLabel> drawn = new List<DrawnLabel>();

		public delegate void WindowFunction(int id);

		static GUISkin mSkin;

		public static GUISkin skin
		{
			get
			{
				if (mSkin == null)
					mSkin = new GUISkin();
				return mSkin;
			}
			set { mSkin = value; }
		}

		public static Color color { get; set; } = new Color(1f, 1f, 1f, 1f);

		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
		{
			func(id);
			return clientRect;
		}

		public static void Label(Rect position, string text, GUIStyle style)
		{
			drawn.Add(new DrawnLabel { rect = position, text = text, color = color });
		}

		public static void DragWindow(Rect position) { }
	}
}
