// Stand-in for the Google Play expansion-file (OBB) downloader plug-in: answers from paths the host sets; the main OBB
// counts as present when its file exists on disk. A fetch completes at once: a placeholder main OBB is written where
// the game looks for it.
using System.IO;
using UnityEngine;

public static class GooglePlayDownloader
{
	// Stand-in's own: the expansion-file folder (null: external storage unavailable) and the main OBB's file name.
	public static string ExpansionFilePath;
	public static string MainOBBFileName = "main.obb";

	public static bool RunningOnAndroid()
	{
		return Application.platform == RuntimePlatform.Android;
	}

	public static string GetExpansionFilePath()
	{
		return ExpansionFilePath;
	}

	public static string GetMainOBBPath(string expansionFilePath)
	{
		if (expansionFilePath == null)
			return null;
		string path = Path.Combine(expansionFilePath, MainOBBFileName);
		return File.Exists(path) ? path : null;
	}

	public static void FetchOBB()
	{
		Directory.CreateDirectory(ExpansionFilePath);
		File.WriteAllText(Path.Combine(ExpansionFilePath, MainOBBFileName), "");
	}
}
