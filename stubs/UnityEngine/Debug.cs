// Stand-in for UnityEngine.Debug: writes to standard output and hands each entry to the log callback
// (with a stack trace and Unity's LogType), catching what the callback throws as Unity does.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		static bool inCallback;

		static void Write(object message, LogType type)
		{
			string text = message == null ? "Null" : message.ToString();
			Console.WriteLine(type == LogType.Log ? text : type + ": " + text);
			Application.LogCallback callback = Application.logCallback;
			if (callback == null || inCallback) return;
			inCallback = true;
			try
			{
				callback(text, Environment.StackTrace, type);
			}
			catch (Exception e)
			{
				Console.WriteLine("Exception in log callback: " + e.Message);
			}
			finally
			{
				inCallback = false;
			}
		}

		public static void Log(object message) { Write(message, LogType.Log); }

		/// <summary>
		/// The context object is ignored here; in Unity it links the console entry to that object.
		/// </summary>
		public static void Log(object message, Object context) { Write(message, LogType.Log); }

		public static void LogWarning(object message) { Write(message, LogType.Warning); }

		public static void LogWarning(object message, Object context) { Write(message, LogType.Warning); }

		public static void LogError(object message) { Write(message, LogType.Error); }

		public static void LogError(object message, Object context) { Write(message, LogType.Error); }

		public static void LogException(Exception exception) { Write(exception, LogType.Exception); }

		/// <summary>
		/// The body is empty here; Unity draws the line in the Scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end) { }

		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }

		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }

		public static void DrawRay(Vector3 start, Vector3 dir) { }

		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
	}
}
