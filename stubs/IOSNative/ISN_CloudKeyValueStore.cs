// Stand-in for the iOS native plug-in's iCloud key-value store: keeps the text saved under each
// key, in memory.
using System.Collections.Generic;

public static class ISN_CloudKeyValueStore
{
	private static readonly Dictionary<string, string> values = new Dictionary<string, string>();

	public static void SetString(string key, string value)
	{
		values[key] = value;
	}

	/// The text saved under the key, or null when nothing is.
	public static string GetString(string key)
	{
		string value;
		return values.TryGetValue(key, out value) ? value : null;
	}
}
