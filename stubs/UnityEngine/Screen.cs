// Stand-in for Unity's Screen and Resolution: a desktop screen whose mode SetResolution and fullScreen record;
// the list of modes is set by the host (ascending, largest last, as Unity lists them).
namespace UnityEngine
{
	public struct Resolution
	{
		public int width { get; set; }
		public int height { get; set; }

		public override string ToString() { return width + " x " + height; }
	}

	public static class Screen
	{
		internal static Resolution[] HostResolutions =
		{
			new Resolution { width = 800, height = 600 },
			new Resolution { width = 1024, height = 768 },
			new Resolution { width = 1280, height = 720 },
			new Resolution { width = 1366, height = 768 },
			new Resolution { width = 1600, height = 900 },
			new Resolution { width = 1920, height = 1080 },
		};

		public static int width { get; private set; } = 1920;
		public static int height { get; private set; } = 1080;
		public static float dpi { get; internal set; } = 96f;
		public static bool fullScreen { get; set; } = true;

		public static Resolution[] resolutions { get { return (Resolution[])HostResolutions.Clone(); } }

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
			fullScreen = fullscreen;
		}
	}
}
