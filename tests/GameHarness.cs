using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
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
