// Stand-in for Unity's Input: key, mouse button and pointer state set by the host. The host records what is
// held; at the start of each frame HostBeginFrame turns the changes since the last frame into Down/Up.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> s_Frame = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> s_Up = new HashSet<KeyCode>();

		public static Vector3 mousePosition { get; private set; }

		public static bool GetKey(KeyCode key) { return s_Frame.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return s_Down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return s_Up.Contains(key); }

		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }

		// Any key or mouse button, as in Unity.
		public static bool anyKey { get { return s_Frame.Count > 0; } }
		public static bool anyKeyDown { get { return s_Down.Count > 0; } }

		internal static void HostSetKey(KeyCode key, bool held)
		{
			if (held) s_Held.Add(key); else s_Held.Remove(key);
		}

		internal static void HostSetMouseButton(int button, bool held) { HostSetKey(KeyCode.Mouse0 + button, held); }

		internal static void HostSetMousePosition(Vector3 p) { mousePosition = p; }

		internal static void HostBeginFrame()
		{
			s_Down.Clear();
			s_Up.Clear();
			foreach (KeyCode k in s_Held) if (!s_Frame.Contains(k)) s_Down.Add(k);
			foreach (KeyCode k in s_Frame) if (!s_Held.Contains(k)) s_Up.Add(k);
			s_Frame.Clear();
			s_Frame.UnionWith(s_Held);
		}
	}
}
