// The user's part, one command a line:
//   key <KeyCode> [frames]   hold a key for N frames (default 1), then release it
//   hold <KeyCode> / release <KeyCode>
//   click <name>             click the active object of that name (NGUI OnClick)
//   frames <N>               let N frames pass
//   print                    the active objects of the scene with the texts of their labels
//   quit
using System;
using System.Linq;
using UnityEngine;

public static class Commands
{
	public static bool Run(string line)
	{
		string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0 || words[0].StartsWith("#")) return true;
		switch (words[0])
		{
			case "key":
				KeyCode key = Enum.Parse<KeyCode>(words[1], true);
				UnityHost.SetKey(key, true);
				UnityHost.Step(words.Length > 2 ? int.Parse(words[2]) : 1);
				UnityHost.SetKey(key, false);
				UnityHost.Step();
				break;
			case "hold":
			case "release":
				UnityHost.SetKey(Enum.Parse<KeyCode>(words[1], true), words[0] == "hold");
				UnityHost.Step();
				break;
			case "click":
				Click(string.Join(" ", words.Skip(1)));
				break;
			case "frames":
				UnityHost.Step(int.Parse(words[1]));
				break;
			case "print":
				Print();
				break;
			case "quit":
				return false;
			default:
				Console.WriteLine("Unknown command: " + words[0]);
				break;
		}
		return true;
	}

	public static void Click(string name)
	{
		GameObject target = GameObject.Find(name);
		if (target == null)
		{
			Console.WriteLine("No active object named " + name);
			return;
		}
		target.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		UnityHost.Step();
	}

	public static void Print()
	{
		Console.WriteLine("Scene " + Application.loadedLevelName + ":");
		foreach (GameObject go in UnityEngine.Object.FindObjectsOfType<GameObject>())
		{
			string path = go.name;
			for (Transform t = go.transform.parent; t != null; t = t.parent) path = t.name + "/" + path;
			UILabel label = go.GetComponent<UILabel>();
			TMPro.TextMeshPro text = go.GetComponent<TMPro.TextMeshPro>();
			string shown = label != null ? label.text : text != null ? text.text : null;
			Console.WriteLine("  " + path + (shown != null ? " \"" + shown + "\"" : ""));
		}
	}
}
