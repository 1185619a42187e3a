// Stand-in for the Android native plug-in's Google Play saved games (cloud save): keeps text per key, in a file per
// key under Folder, so a new run of the program finds what an earlier run saved, as a cloud would.
using System.IO;
using UnityEngine;

public class GooglePlaySavedGamesManager
{
	private static GooglePlaySavedGamesManager instance;

	public static GooglePlaySavedGamesManager Instance
	{
		get { return instance ?? (instance = new GooglePlaySavedGamesManager()); }
	}

	// Stand-in's own: where the "cloud" keeps its files; null means <persistentDataPath>/GooglePlayCloud.
	public static string Folder;

	private static string PathOf(string key)
	{
		return Path.Combine(Folder ?? Path.Combine(Application.persistentDataPath, "GooglePlayCloud"), key);
	}

	public void Save(string key, string text)
	{
		string path = PathOf(key);
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		File.WriteAllText(path, text);
	}

	// The text saved under key, or null when nothing is.
	public string Load(string key)
	{
		string path = PathOf(key);
		return File.Exists(path) ? File.ReadAllText(path) : null;
	}
}
