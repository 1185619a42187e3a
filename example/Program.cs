// The start: what the Unity player and its editor scenes did for the game. It sets the paths, registers the
// scenes and prefabs, loads StartMenu, then runs frames and plays the user from commands on standard input.
using System;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		Setup();
		// The Android build starts with the intro movie (Intro), the others with the start menu.
		Application.LoadLevel(Application.platform == RuntimePlatform.Android ? "Intro" : "StartMenu");
		UnityHost.Step(5);
		string line;
		while ((line = Console.ReadLine()) != null)
			if (!Commands.Run(line)) break;
		return 0;
	}

	// The custom map list's URL ($OBDAVIA_MAPS_URL); unset, the list shows the custom maps folder.
	public static string MapsUrl;

	// Paths, the platform ($OBDAVIA_PLATFORM, e.g. Android), the maps URL, the RemoteBrain address kept on this machine, the scenes, the prefabs and the animation events.
	public static void Setup()
	{
		string root = FindRoot(AppContext.BaseDirectory) ?? FindRoot(Directory.GetCurrentDirectory());
		string data = Environment.GetEnvironmentVariable("OBDAVIA_DATA")
			?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".obdavia");
		Directory.CreateDirectory(data);
		UnityHost.SetPaths(Path.Combine(root ?? ".", "OBDAVIA", "StreamingAssets"), data);
		string platform = Environment.GetEnvironmentVariable("OBDAVIA_PLATFORM");
		if (platform != null) UnityHost.SetPlatform(Enum.Parse<RuntimePlatform>(platform, true));
		MapsUrl = Environment.GetEnvironmentVariable("OBDAVIA_MAPS_URL");
		RemoteBrain.NetworkPort.MulticastAddress = "127.0.0.1";
		GooglePlayDownloader.ExpansionFilePath = Path.Combine(data, "obb");
		Prefabs.Register();
		Scenes.Register();
		Scenes.DefineLeaderboards();
	}

	// The checkout's root: the folder above the program (or the current one) that holds the game's streaming assets.
	static string FindRoot(string folder)
	{
		while (folder != null && !Directory.Exists(Path.Combine(folder, "OBDAVIA", "StreamingAssets")))
			folder = Path.GetDirectoryName(folder);
		return folder;
	}
}
