// Stand-in for Unity's Animator: parameters, triggers and the current state are kept; nothing is animated.
// Animation events, which Unity reads from clip assets, are registered by the host (HostRegisterEvents) and sent to the
// animator's GameObject at their times once the trigger is set or the state is played.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class RuntimeAnimatorController : Object
	{
	}

	public sealed class AnimationEvent
	{
		public string functionName { get; set; }
		/// <summary>Seconds from the start of the clip.</summary>
		public float time { get; set; }
		public string stringParameter { get; set; }
		public float floatParameter { get; set; }
		public int intParameter { get; set; }

		public AnimationEvent() { }
	}

	public struct AnimatorStateInfo
	{
		readonly string state;

		internal AnimatorStateInfo(string state) { this.state = state ?? ""; }

		public int nameHash { get { return fullPathHash; } }
		public int fullPathHash { get { return Animator.StringToHash("Base Layer." + state); } }
		public int shortNameHash { get { return Animator.StringToHash(state); } }

		public bool IsName(string name) { return name == state || name == "Base Layer." + state; }
	}

	public class Animator : Behaviour
	{
		// Per-animator runtime values live beside the component, so a copy made by Instantiate starts afresh as in Unity.
		sealed class State
		{
			public readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
			public readonly Dictionary<string, float> floats = new Dictionary<string, float>();
			public readonly Dictionary<string, int> ints = new Dictionary<string, int>();
			public string current = "";
		}

		sealed class Entry
		{
			public string name, whenBool;
			public bool whenValue;
			public AnimationEvent[] events;
		}

		sealed class Run
		{
			public Animator animator;
			public AnimationEvent[] events;
			public float elapsed;
			public int next;
		}

		static readonly ConditionalWeakTable<Animator, State> states = new ConditionalWeakTable<Animator, State>();
		static readonly Dictionary<Object, List<Entry>> registry = new Dictionary<Object, List<Entry>>();
		static readonly List<Run> runs = new List<Run>();

		public float speed { get; set; } = 1f;
		public bool logWarnings { get; set; } = true;
		public RuntimeAnimatorController runtimeAnimatorController { get; set; }

		State S { get { return states.GetOrCreateValue(this); } }

		/// <summary>
		/// The stand-in's own host surface (not Unity API): registers (replacing an earlier registration) the animation events of the clip
		/// that the trigger or state <paramref name="triggerOrState"/> plays. <paramref name="owner"/> is a GameObject (that object's Animator)
		/// or a RuntimeAnimatorController (every Animator using it, clones of prefabs included).
		/// </summary>
		public static void HostRegisterEvents(Object owner, string triggerOrState, params AnimationEvent[] events)
		{
			Register(owner, triggerOrState, null, false, events);
		}

		/// <summary>As above, for a transition taken only while the bool parameter <paramref name="whenBool"/> has <paramref name="whenValue"/>.</summary>
		public static void HostRegisterEvents(Object owner, string triggerOrState, string whenBool, bool whenValue, params AnimationEvent[] events)
		{
			Register(owner, triggerOrState, whenBool, whenValue, events);
		}

		static void Register(Object owner, string name, string whenBool, bool whenValue, AnimationEvent[] events)
		{
			List<Entry> list;
			if (!registry.TryGetValue(owner, out list)) registry[owner] = list = new List<Entry>();
			AnimationEvent[] sorted = (AnimationEvent[])events.Clone();
			System.Array.Sort(sorted, (a, b) => a.time.CompareTo(b.time));
			list.RemoveAll(e => e.name == name && e.whenBool == whenBool && e.whenValue == whenValue);
			list.Add(new Entry { name = name, whenBool = whenBool, whenValue = whenValue, events = sorted });
		}

		// For UnityHost.Reset: forgets registered events and running clips.
		internal static void HostReset()
		{
			registry.Clear();
			runs.Clear();
		}

		public static int StringToHash(string name)
		{
			unchecked
			{
				uint h = 2166136261;
				foreach (char c in name) h = (h ^ c) * 16777619;
				return (int)h;
			}
		}

		public void SetBool(string name, bool value) { S.bools[name] = value; }
		public bool GetBool(string name) { bool v; return S.bools.TryGetValue(name, out v) && v; }
		public void SetFloat(string name, float value) { S.floats[name] = value; }
		public float GetFloat(string name) { float v; S.floats.TryGetValue(name, out v); return v; }
		public void SetInteger(string name, int value) { S.ints[name] = value; }
		public int GetInteger(string name) { int v; S.ints.TryGetValue(name, out v); return v; }

		/// <summary>The trigger stays set (GetBool reads it) until ResetTrigger; its state, named as the trigger, becomes current.</summary>
		public void SetTrigger(string name)
		{
			S.bools[name] = true;
			Enter(name);
		}

		public void ResetTrigger(string name) { S.bools.Remove(name); }

		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
			Enter(stateName);
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			return new AnimatorStateInfo(S.current);
		}

		void Enter(string name)
		{
			S.current = name;
			foreach (Object owner in new Object[] { gameObject, runtimeAnimatorController })
			{
				List<Entry> list;
				if (owner == null || !registry.TryGetValue(owner, out list)) continue;
				foreach (Entry e in list)
					if (e.name == name && (e.whenBool == null || GetBool(e.whenBool) == e.whenValue))
						runs.Add(new Run { animator = this, events = e.events });
			}
			UnityHost.FrameTick -= Tick;
			UnityHost.FrameTick += Tick;
		}

		// Once a frame after Update: advances each running clip by deltaTime * speed and sends the events now due.
		// A disabled animator or an inactive object holds its clips where they are.
		static void Tick()
		{
			foreach (Run r in runs.ToArray())
			{
				Animator a = r.animator;
				if (a == null || r.next >= r.events.Length) { runs.Remove(r); continue; }
				if (!a.enabled || !a.gameObject.activeInHierarchy) continue;
				r.elapsed += Time.deltaTime * a.speed;
				while (r.next < r.events.Length && r.events[r.next].time <= r.elapsed && a != null)
				{
					AnimationEvent ev = r.events[r.next++];
					if (!string.IsNullOrEmpty(ev.stringParameter)) a.gameObject.SendMessage(ev.functionName, ev.stringParameter, SendMessageOptions.DontRequireReceiver);
					else if (ev.intParameter != 0) a.gameObject.SendMessage(ev.functionName, ev.intParameter, SendMessageOptions.DontRequireReceiver);
					else if (ev.floatParameter != 0f) a.gameObject.SendMessage(ev.functionName, ev.floatParameter, SendMessageOptions.DontRequireReceiver);
					else a.gameObject.SendMessage(ev.functionName, SendMessageOptions.DontRequireReceiver);
				}
				if (r.next >= r.events.Length) runs.Remove(r);
			}
		}
	}
}
