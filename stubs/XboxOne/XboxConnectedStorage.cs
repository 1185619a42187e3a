// Stand-in for the Xbox One platform's connected storage (the console's cloud-synced saves):
// keeps the text saved under each name, in memory.
using System.Collections.Generic;

public static class XboxConnectedStorage
{
	private static readonly Dictionary<string, string> blobs = new Dictionary<string, string>();

	public static void Write(string name, string text)
	{
		blobs[name] = text;
	}

	/// The text saved under the name, or null when nothing is.
	public static string Read(string name)
	{
		string text;
		return blobs.TryGetValue(name, out text) ? text : null;
	}
}
