// The scenes the game loads by name, built as the Unity editor's scene files held them: only the objects,
// names, tags, layers and field links that the scenes' scripts look up, with blank placeholders for art.
using UnityEngine;
using InControl;

public static partial class Scenes
{
	public static void Register()
	{
		Register("StartMenu", BuildStartMenu);
		Register("WorldMap", BuildWorldMap);
		Register("Game", BuildGame);
		Register("CustomMaps", BuildCustomMaps);
		Register("SkinSelect", BuildSkinSelect);
		Register("Story", BuildStory);
		Register("Intro", BuildIntro);
	}

	// Every scene holds the RemoteBrain server (listening while the scene lives) and its connection indicator.
	static void Register(string name, System.Action build)
	{
		UnityHost.RegisterScene(name, () =>
		{
			GameObject remoteBrain = new GameObject("RemoteBrain");
			remoteBrain.AddComponent<RemoteBrainBehaviour>();
			remoteBrain.AddComponent<ConnectionIndicator>();
			build();
		});
	}

	// A named child of a parent (or a root object).
	public static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent.transform, false);
		return go;
	}

	// A tween object that is inactive until the code activates it (the fades, overlays' tweens).
	public static T Tween<T>(GameObject parent, string name) where T : UITweener
	{
		GameObject go = Child(parent, name);
		go.SetActive(false);
		return go.AddComponent<T>();
	}

	// "UI Root" with its GUI camera (NGUI's UICamera and the game's CustomInputCamera); returns the camera.
	public static GameObject AddUiRoot(string cameraName)
	{
		GameObject root = new GameObject("UI Root");
		root.AddComponent<UIRoot>();
		GameObject cam = Child(root, cameraName);
		cam.AddComponent<Camera>();
		cam.AddComponent<UICamera>();
		cam.AddComponent<CustomInputCamera>();
		return cam;
	}

	// _TRANSITION_MANAGER: fade-in on load, fade-out before the next scene (TransitionManager).
	public static TransitionManager AddTransitionManager()
	{
		GameObject go = new GameObject("_TRANSITION_MANAGER");
		TweenAlpha fadeIn = Tween<TweenAlpha>(go, "FadeIn");
		fadeIn.from = 1f;
		fadeIn.to = 0f;
		TweenAlpha fadeOut = Tween<TweenAlpha>(go, "FadeOut");
		fadeOut.from = 0f;
		fadeOut.to = 1f;
		TransitionManager manager = go.AddComponent<TransitionManager>();
		manager.fadeInTweenObject = fadeIn.gameObject;
		manager.fadeOutTweenObject = fadeOut.gameObject;
		return manager;
	}

	// "InControl": the input manager with the game's keyboard profile, and the touch manager.
	public static GameObject AddInControl()
	{
		GameObject go = new GameObject("InControl");
		go.SetActive(false);
		go.AddComponent<InControlManager>().customProfiles.Add("KeyboardProfile");
		go.AddComponent<TouchManager>();
		go.SetActive(true);
		return go;
	}
}
