using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using UnityEngine;

// Starts the program as example/ does, on a data folder of the test's own, and plays the user through its commands.
public static class GameHarness
{
	// The scenes' RemoteBrain servers listen on a port of the tests' own, found free on 127.0.0.1.
	[ModuleInitializer]
	internal static void UseAFreePort()
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		RemoteBrain.NetworkPort.RemoteBrainPort = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
	}

	// The paths are set before any test reads them (CCFilePath keeps the first ones for the whole process).
	[ModuleInitializer]
	internal static void SetThePaths()
	{
		Environment.SetEnvironmentVariable("OBDAVIA_DATA", Path.Combine(Path.GetTempPath(), "obdavia-test-" + Guid.NewGuid().ToString("N")));
		Program.Setup();
	}

	// The log lines as the program prints them (the scene's RemoteBrain server holds the log callback).
	public static List<string> CaptureLog()
	{
		LogLines lines = new LogLines();
		Console.SetOut(lines);
		return lines.Lines;
	}

	sealed class LogLines : TextWriter
	{
		public readonly List<string> Lines = new List<string>();
		public override Encoding Encoding { get { return Encoding.UTF8; } }
		public override void WriteLine(string value) { Lines.Add(value); }
	}

	public static string Start(string scene = "StartMenu", string dataFolder = null, int frames = 5)
	{
		UnityHost.Reset();
		InControl.InputManager.HostReset();
		// A new data folder of the test's own: nothing saved yet, whatever an earlier test left in memory.
		if (dataFolder == null) SetSavedData();
		dataFolder = dataFolder ?? Path.Combine(Path.GetTempPath(), "obdavia-test-" + Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("OBDAVIA_DATA", dataFolder);
		Program.Setup();
		Application.LoadLevel(scene);
		UnityHost.Step(frames);
		return dataFolder;
	}

	// CCDataManager's saved data as a new process holds it (its static constructor does not run again in one process).
	public static void SetSavedData(Dictionary<string, string> saved = null)
	{
		typeof(CCDataManager).GetField("data", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, saved ?? new Dictionary<string, string>());
	}

	public static void Run(params string[] commands)
	{
		foreach (string command in commands) Commands.Run(command);
	}

	public static string LabelText(string objectName)
	{
		GameObject go = GameObject.Find(objectName);
		UILabel label = go != null ? go.GetComponent<UILabel>() : null;
		return label != null ? label.text : null;
	}
}
