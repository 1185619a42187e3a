// Stand-in for Unity's Random: Range over System.Random, seedable by the host.
namespace UnityEngine
{
	public static class Random
	{
		static System.Random s_Rng = new System.Random();

		internal static void HostSeed(int seed) { s_Rng = new System.Random(seed); }

		// Integer range: max is exclusive, as in Unity.
		public static int Range(int min, int max) { return max > min ? s_Rng.Next(min, max) : min; }

		public static float Range(float min, float max) { return min + (float)s_Rng.NextDouble() * (max - min); }
	}
}
