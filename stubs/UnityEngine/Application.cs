// Stand-in for UnityEngine.Application: paths and platform set by the host, scene loading through the
// host's registered scene builders, the log callback; OpenURL and Quit are logged.
namespace UnityEngine
{
	public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
		LinuxPlayer = 13, LinuxEditor = 16, PS4 = 25, XboxOne = 27
	}

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		internal static LogCallback logCallback;

		public static string streamingAssetsPath { get; internal set; } = "StreamingAssets";
		public static string persistentDataPath { get; internal set; } = ".";
		/// <summary>
		/// Defaults to LinuxPlayer whatever machine runs the code, whereas Unity reports the
		/// platform it is actually running on.
		/// </summary>
		public static RuntimePlatform platform { get; internal set; } = RuntimePlatform.LinuxPlayer;
		public static bool isEditor { get { return platform == RuntimePlatform.OSXEditor || platform == RuntimePlatform.WindowsEditor || platform == RuntimePlatform.LinuxEditor; } }
		public static bool isMobilePlatform { get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; } }
		public static bool isConsolePlatform { get { return platform == RuntimePlatform.PS4 || platform == RuntimePlatform.XboxOne; } }
		public static int targetFrameRate { get; set; } = -1;
		public static bool runInBackground { get; set; }
		public static int loadedLevel { get; internal set; } = -1;
		public static string loadedLevelName { get; internal set; } = "";

		public static void LoadLevel(string name) { UnityHost.LoadLevel(name); }

		public static void LoadLevel(int index) { UnityHost.LoadLevel(index); }

		public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }

		/// <summary>
		/// Only logs, whereas Unity's Quit closes a built player.
		/// </summary>
		public static void Quit() { Debug.Log("Application.Quit"); }

		public static void RegisterLogCallback(LogCallback handler) { logCallback = handler; }

		internal static void HostReset()
		{
			logCallback = null;
			loadedLevel = -1;
			loadedLevelName = "";
			platform = RuntimePlatform.LinuxPlayer;
		}
	}
}
