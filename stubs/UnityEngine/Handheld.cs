// Stand-in for Unity's Handheld: nothing is played; the movies asked for are recorded for the host.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Handheld
	{
		internal static readonly List<string> HostPlayedMovies = new List<string>();

		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
		{
			HostPlayedMovies.Add(path);
			return true;
		}
	}
}
