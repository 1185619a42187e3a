using System;
using System.IO;
using UnityEngine;

// Starts the program as example/ does, on a data folder of the test's own, and plays the user through its commands.
public static class GameHarness
{
	public static string Start(string scene = "StartMenu", string dataFolder = null)
	{
		UnityHost.Reset();
		InControl.InputManager.HostReset();
		dataFolder = dataFolder ?? Path.Combine(Path.GetTempPath(), "obdavia-test-" + Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("OBDAVIA_DATA", dataFolder);
		Program.Setup();
		Application.LoadLevel(scene);
		UnityHost.Step(5);
		return dataFolder;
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
