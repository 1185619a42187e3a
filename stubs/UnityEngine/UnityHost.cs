// The engine stand-in's own host surface (not part of Unity's API): what the Unity player and its editor
// did for the game. The start in example/ and the tests drive the game through it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static partial class UnityHost
	{
		// Runs whole frames of the player loop; time advances by Time.fixedDeltaTime a frame, not by the clock.
		public static void Step(int frames = 1)
		{
			for (int i = 0; i < frames; i++) RunFrame();
		}

		// Registers the builder of a scene that Application.LoadLevel can load by name.
		public static void RegisterScene(string name, Action build)
		{
			if (!scenes.ContainsKey(name)) sceneOrder.Add(name);
			scenes[name] = build;
		}

		// Builds a prefab asset outside the scene (no Awake, no frames) and serves it through Resources.Load.
		public static GameObject CreatePrefab(string name, Action<GameObject> build)
		{
			bool wasBuilding = buildingPrefab;
			buildingPrefab = true;
			try
			{
				GameObject prefab = new GameObject(name);
				build(prefab);
				Resources.assets[name] = prefab;
				return prefab;
			}
			finally
			{
				buildingPrefab = wasBuilding;
			}
		}

		public static void RegisterResource(string path, Object asset) { Resources.assets[path] = asset; }

		public static void SetPlatform(RuntimePlatform platform) { Application.platform = platform; }

		public static void SetPaths(string streamingAssetsPath, string persistentDataPath)
		{
			Application.streamingAssetsPath = streamingAssetsPath;
			Application.persistentDataPath = persistentDataPath;
		}

		public static void SetKey(KeyCode key, bool held) { Input.HostSetKey(key, held); }

		public static void SetMouseButton(int button, bool held) { Input.HostSetMouseButton(button, held); }

		public static void SetMousePosition(Vector3 position) { Input.HostSetMousePosition(position); }

		public static void Seed(int seed) { Random.HostSeed(seed); }

		// Sends a message to every active script, as the player does for OnApplicationFocus and OnApplicationPause.
		public static void SendToAll(string methodName, object value)
		{
			foreach (MonoBehaviour mb in ActiveBehaviours()) Call(mb, methodName, value, true);
		}

		// The texts of the immediate-mode GUI labels drawn in the last frame (the game's OnGUI windows).
		public static string[] DrawnLabels() { return GUI.drawn.Select(label => label.text).ToArray(); }

		// Ends the run: every object destroyed, kept ones too, and time, scenes and assets forgotten.
		public static void Reset()
		{
			foreach (GameObject go in SceneObjects())
				if (go.transform.parent == null) go.DestroyNow();
			sceneObjects.Clear();
			pendingDestroys.Clear();
			pendingLevel = null;
			scenes.Clear();
			sceneOrder.Clear();
			Resources.assets.Clear();
			fixedAccumulator = 0f;
			Time.HostReset();
			Application.HostReset();
			Physics2D.HostReset();
			Animator.HostReset();
		}
	}
}
