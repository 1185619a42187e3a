// Stand-in for Unity's SystemInfo: names of this machine.
namespace UnityEngine
{
	public static class SystemInfo
	{
		public static string deviceName { get { return System.Environment.MachineName; } }
		public static string deviceModel { get { return "PC"; } }
	}
}
