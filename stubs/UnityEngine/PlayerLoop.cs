// The engine stand-in's own frame loop (Unity's player loop is native): Start, FixedUpdate, Update,
// coroutines, Invoke timers, LateUpdate, deferred destroys and scene loads, in Unity's order.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static partial class UnityHost
	{
		internal class Invocation
		{
			internal string methodName;
			internal float due;
			internal float repeatRate;
		}

		class PendingDestroy
		{
			internal Object target;
			internal float due;
		}

		internal static readonly List<GameObject> sceneObjects = new List<GameObject>();
		internal static bool buildingPrefab;
		internal static event Action FrameTick;
		static readonly List<PendingDestroy> pendingDestroys = new List<PendingDestroy>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly List<string> sceneOrder = new List<string>();
		static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();
		static string pendingLevel;
		static bool inFrame;
		static float fixedAccumulator;

		internal static List<GameObject> SceneObjects() { return sceneObjects.Where(go => !go.destroyed).ToList(); }

		static List<MonoBehaviour> ActiveBehaviours()
		{
			List<MonoBehaviour> result = new List<MonoBehaviour>();
			foreach (GameObject go in SceneObjects())
				if (go.activeInHierarchy)
					foreach (Component c in go.components.ToList())
						if (c is MonoBehaviour mb && mb.enabled && !mb.destroyed && mb.awoken) result.Add(mb);
			return result;
		}

		static MethodInfo FindMethod(Type type, string name)
		{
			MethodInfo found;
			if (methodCache.TryGetValue((type, name), out found)) return found;
			for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
			{
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition)
					.OrderBy(m => m.GetParameters().Length).FirstOrDefault();
				if (found != null) break;
			}
			methodCache[(type, name)] = found;
			return found;
		}

		// Calls a message method by name (private ones too); a returned IEnumerator runs as a coroutine.
		internal static bool Call(Behaviour target, string methodName, object value, bool withValue)
		{
			MethodInfo method = FindMethod(target.GetType(), methodName);
			if (method == null) return false;
			object result = InvokeMethod(target, method, value);
			if (result is IEnumerator routine && target is MonoBehaviour mb) mb.StartCoroutine(routine);
			return true;
		}

		internal static object Invoke(Behaviour target, string methodName, object value)
		{
			MethodInfo method = FindMethod(target.GetType(), methodName);
			if (method == null)
			{
				Debug.LogError("Trying to Invoke method: " + target.GetType().Name + "." + methodName + " couldn't be called.");
				return null;
			}
			return InvokeMethod(target, method, value);
		}

		static object InvokeMethod(Behaviour target, MethodInfo method, object value)
		{
			ParameterInfo[] parameters = method.GetParameters();
			object[] args = parameters.Length == 0 ? null : new[] { value ?? (parameters[0].ParameterType.IsValueType ? Activator.CreateInstance(parameters[0].ParameterType) : null) };
			try
			{
				return method.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
				return null;
			}
		}

		internal static void Wake(Behaviour b)
		{
			if (!b.awoken)
			{
				b.awoken = true;
				Call(b, "Awake", null, false);
			}
			if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) Call(b, "OnEnable", null, false);
		}

		// Sends Awake/OnEnable/OnDisable to the behaviours below an object whose active state changed.
		internal static void UpdateActivation(GameObject root, List<Behaviour> before)
		{
			foreach (GameObject go in root.HierarchyBelow().ToList())
			{
				bool active = go.activeInHierarchy;
				foreach (Component c in go.components.ToList())
				{
					if (!(c is Behaviour b) || b.destroyed) continue;
					if (active)
					{
						if (!b.awoken) Wake(b);
						else if (b.enabled && !before.Contains(b)) Call(b, "OnEnable", null, false);
					}
					else if (before.Contains(b))
					{
						Call(b, "OnDisable", null, false);
						if (b is MonoBehaviour mb) mb.StopAllCoroutines();
					}
				}
			}
		}

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			pendingDestroys.Add(new PendingDestroy { target = obj, due = Time.time + delay });
		}

		static void RunPhase(string methodName)
		{
			foreach (MonoBehaviour mb in ActiveBehaviours())
			{
				if (!mb.isActiveAndEnabled) continue;
				StartIfNeeded(mb);
				if (mb.isActiveAndEnabled) Call(mb, methodName, null, false);
			}
		}

		static void StartIfNeeded(MonoBehaviour mb)
		{
			if (mb.started) return;
			mb.started = true;
			Call(mb, "Start", null, false);
		}

		internal static void RunFrame()
		{
			inFrame = true;
			// Every frame here lasts exactly Time.fixedDeltaTime of unscaled time, not Unity's
			// measured frame time; with timeScale 1 and a fixedDeltaTime of 0.02, the accumulator
			// gains 0.02, passes the 0.02 - 1e-6 test once, and one FixedUpdate runs per frame,
			// while at timeScale 0 none runs.
			float dt = Time.fixedDeltaTime;
			Time.frameCount++;
			Time.unscaledDeltaTime = dt;
			Time.realtimeSinceStartup += dt;
			Input.HostBeginFrame();
			for (int pass = 0; pass < 10; pass++)
			{
				List<MonoBehaviour> unstarted = ActiveBehaviours().Where(mb => !mb.started).ToList();
				if (unstarted.Count == 0) break;
				foreach (MonoBehaviour mb in unstarted)
					if (mb.isActiveAndEnabled) StartIfNeeded(mb);
			}
			fixedAccumulator += dt * Time.timeScale;
			while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
			{
				fixedAccumulator -= Time.fixedDeltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				RunPhase("FixedUpdate");
			}
			Time.deltaTime = dt * Time.timeScale;
			Time.time += Time.deltaTime;
			Time.timeSinceLevelLoad += Time.deltaTime;
			RunPhase("Update");
			FrameTick?.Invoke();
			RunCoroutines(false);
			RunInvocations();
			RunPhase("LateUpdate");
			// OnGUI is called once per frame here, after LateUpdate, whereas Unity calls it once
			// per GUI event, so at least twice a frame for layout and repaint.
			GUI.drawn.Clear();
			RunPhase("OnGUI");
			RunCoroutines(true);
			foreach (PendingDestroy pending in pendingDestroys.Where(p => p.due <= Time.time).ToList())
			{
				pendingDestroys.Remove(pending);
				if (pending.target) pending.target.DestroyNow();
			}
			inFrame = false;
			if (pendingLevel != null)
			{
				string level = pendingLevel;
				pendingLevel = null;
				LoadLevelNow(level);
			}
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (GameObject go in SceneObjects())
				foreach (Component c in go.components.ToList())
				{
					if (!(c is MonoBehaviour mb) || mb.destroyed || !go.activeInHierarchy) continue;
					foreach (Coroutine co in mb.coroutines.ToList())
					{
						if (co.done || co.endOfFrame != endOfFrame) continue;
						if (!endOfFrame && co.waitUntil != null && !co.waitUntil()) continue;
						co.Step();
						if (co.done) mb.coroutines.Remove(co);
					}
				}
		}

		static void RunInvocations()
		{
			foreach (GameObject go in SceneObjects())
				foreach (Component c in go.components.ToList())
				{
					if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
					foreach (Invocation inv in mb.invocations.ToList())
					{
						if (inv.due > Time.time || !mb.invocations.Contains(inv)) continue;
						if (inv.repeatRate < 0f) mb.invocations.Remove(inv);
						else inv.due += Mathf.Max(inv.repeatRate, Time.deltaTime);
						Invoke(mb, inv.methodName, null);
					}
				}
		}

		internal static void LoadLevel(string name)
		{
			if (inFrame) pendingLevel = name;
			else LoadLevelNow(name);
		}

		internal static void LoadLevel(int index)
		{
			if (index < 0 || index >= sceneOrder.Count) Debug.LogError("Scene with build index " + index + " couldn't be loaded.");
			else LoadLevel(sceneOrder[index]);
		}

		static void LoadLevelNow(string name)
		{
			Action build;
			if (!scenes.TryGetValue(name, out build))
			{
				Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			foreach (GameObject go in SceneObjects())
				if (go.transform.parent == null && !go.keepOnLoad) go.DestroyNow();
			pendingDestroys.Clear();
			Application.loadedLevelName = name;
			Application.loadedLevel = sceneOrder.IndexOf(name);
			Time.timeSinceLevelLoad = 0f;
			// This log line belongs only to the stub; Unity writes nothing when a scene loads.
			Debug.Log("Loaded scene " + name);
			build();
			foreach (MonoBehaviour mb in ActiveBehaviours())
				Call(mb, "OnLevelWasLoaded", Application.loadedLevel, true);
		}
	}
}
