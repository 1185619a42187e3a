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
		Application.LoadLevel("StartMenu");
		UnityHost.Step(5);
		string line;
		while ((line = Console.ReadLine()) != null)
			if (!Commands.Run(line)) break;
		return 0;
	}

	// Paths, the RemoteBrain address kept on this machine, the scenes, the prefabs and the animation events.
	public static void Setup()
	{
		string root = AppContext.BaseDirectory;
		while (root != null && !Directory.Exists(Path.Combine(root, "002_OBDAVIA", "StreamingAssets")))
			root = Path.GetDirectoryName(root);
		string data = Environment.GetEnvironmentVariable("OBDAVIA_DATA")
			?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".obdavia");
		Directory.CreateDirectory(data);
		UnityHost.SetPaths(Path.Combine(root ?? ".", "002_OBDAVIA", "StreamingAssets"), data);
		RemoteBrain.NetworkPort.MulticastAddress = "127.0.0.1";
		Prefabs.Register();
		Scenes.Register();
	}
}
