// The user's part, one command a line:
//   key <KeyCode> [frames]   hold a key for N frames (default 1), then release it
//   hold <KeyCode> / release <KeyCode>
//   click <name>             click the active object of that name (NGUI OnClick; the engine's mouse messages when it has a collider)
//   frames <N>               let N frames pass
//   print                    the active objects of the scene with the texts of their labels and the sprites they show, then the OnGUI labels
//   quit
// and the engine's part that physics and devices play:
//   touch <receiver> <other> [stay|exit]   the contact the physics engine reports to the receiver
//   move <object> <x> <y> [<vx> <vy>]      sets a position (z kept) and a rigidbody's velocity
//   attach <pad> / detach <pad>            plugs a pad in or out
//   press <pad> <InputControlType> [frames]  holds a control of a pad (or Touch) for N frames, then releases it
using System;
using System.Linq;
using InControl;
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
				KeyCode key;
				if (!Parse(words, 1, out key)) break;
				HoldFor(held => UnityHost.SetKey(key, held), words, 2);
				break;
			case "hold":
			case "release":
				if (!Parse(words, 1, out key)) break;
				UnityHost.SetKey(key, words[0] == "hold");
				UnityHost.Step();
				break;
			case "touch":
				Touch(Active(words[1]), Active(words[2]), words.Length > 3 ? words[3] : "enter");
				break;
			case "move":
				Move(Active(words[1]), words.Skip(2).Select(float.Parse).ToArray());
				break;
			case "attach":
				InputManager.HostAttachDevice(new InputDevice(words[1], words[1]));
				UnityHost.Step();
				break;
			case "detach":
				InputManager.HostDetachDevice(Pad(words[1]));
				UnityHost.Step();
				break;
			case "press":
				InputDevice pad = Pad(words[1]);
				InputControlType control;
				if (pad == null || !Parse(words, 2, out control)) break;
				HoldFor(held => pad.HostSetControl(control, held ? 1f : 0f), words, 3);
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

	// Holds an input (a key, a pad's control) for the frames the word at that index gives (default 1), then releases it
	// and lets a frame pass.
	static void HoldFor(Action<bool> set, string[] words, int framesIndex)
	{
		set(true);
		UnityHost.Step(words.Length > framesIndex ? int.Parse(words[framesIndex]) : 1);
		set(false);
		UnityHost.Step();
	}

	// A word that names a key or control, else reported.
	static bool Parse<T>(string[] words, int index, out T value) where T : struct
	{
		if (words.Length > index && Enum.TryParse(words[index], true, out value) && Enum.IsDefined(typeof(T), value)) return true;
		Console.WriteLine("Unknown " + typeof(T).Name + ": " + (words.Length > index ? words[index] : ""));
		value = default(T);
		return false;
	}

	// The active object of that name, else reported.
	static GameObject Active(string name)
	{
		GameObject target = GameObject.Find(name);
		if (target == null) Console.WriteLine("No active object named " + name);
		return target;
	}

	// An attached device of that name (a pad attached with attach, or Touch: the touch device), else reported.
	static InputDevice Pad(string name)
	{
		if (name == "Touch") name = "TouchDevice";
		InputDevice device = InputManager.Devices.FirstOrDefault(d => d.Name == name);
		if (device == null) Console.WriteLine("No device named " + name);
		return device;
	}

	public static void Click(string name)
	{
		GameObject target = Active(name);
		if (target == null) return;
		// The engine sends its mouse messages to an object with a collider under the pointer, NGUI its OnClick.
		if (target.GetComponent<Collider2D>() != null)
		{
			target.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
			UnityHost.Step();
			target.SendMessage("OnMouseUp", SendMessageOptions.DontRequireReceiver);
		}
		target.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		UnityHost.Step();
	}

	// What the physics engine reports for each pair of enabled colliders that are not ignored: a trigger message
	// when either is a trigger, else a collision with the other's collider; then a frame passes.
	static void Touch(GameObject receiver, GameObject other, string phase)
	{
		if (receiver == null || other == null) return;
		string suffix = phase == "stay" ? "Stay2D" : phase == "exit" ? "Exit2D" : "Enter2D";
		foreach (Collider2D own in receiver.GetComponents<Collider2D>().Where(c => c.enabled))
			foreach (Collider2D theirs in other.GetComponents<Collider2D>().Where(c => c.enabled))
			{
				if (Physics2D.GetIgnoreCollision(own, theirs) || Physics2D.GetIgnoreLayerCollision(receiver.layer, other.layer)) continue;
				if (own.isTrigger || theirs.isTrigger)
					receiver.SendMessage("OnTrigger" + suffix, theirs, SendMessageOptions.DontRequireReceiver);
				else
				{
					Vector2 normal = ((Vector2)(receiver.transform.position - other.transform.position)).normalized;
					Rigidbody2D body = other.GetComponent<Rigidbody2D>();
					ContactPoint2D contact = new ContactPoint2D(other.transform.position, normal, theirs, own);
					receiver.SendMessage("OnCollision" + suffix, new Collision2D(theirs, body != null ? body.velocity : Vector2.zero, contact), SendMessageOptions.DontRequireReceiver);
				}
			}
		UnityHost.Step();
	}

	// A position set from outside (z kept) and, when given, the velocity that gravity and motion would give it.
	static void Move(GameObject target, float[] values)
	{
		if (target == null) return;
		target.transform.position = new Vector3(values[0], values[1], target.transform.position.z);
		Rigidbody2D body = target.GetComponent<Rigidbody2D>();
		if (values.Length > 3 && body != null) body.velocity = new Vector2(values[2], values[3]);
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
			Console.WriteLine("  " + path + (shown != null ? " \"" + shown + "\"" : "") + Sprite(go));
		}
		foreach (string drawn in UnityHost.DrawnLabels()) Console.WriteLine("  OnGUI \"" + drawn + "\"");
	}

	// The sprite an object shows (an enabled NGUI sprite or sprite renderer), as " [name]"; nothing without one.
	static string Sprite(GameObject go)
	{
		UISprite sprite = go.GetComponent<UISprite>();
		UI2DSprite sprite2D = go.GetComponent<UI2DSprite>();
		SpriteRenderer renderer = go.GetComponent<SpriteRenderer>();
		string name = sprite != null && sprite.enabled ? sprite.spriteName
			: sprite2D != null && sprite2D.enabled && sprite2D.sprite2D != null ? sprite2D.sprite2D.name
			: renderer != null && renderer.enabled && renderer.sprite != null ? renderer.sprite.name : null;
		return string.IsNullOrEmpty(name) ? "" : " [" + name + "]";
	}
}
