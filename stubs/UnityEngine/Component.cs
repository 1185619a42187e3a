// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour: lookups through the owning object,
// enabled state, Invoke timers and coroutines run by the stand-in's frame loop (UnityHost).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject gameObjectRef;

		public GameObject gameObject { get { return gameObjectRef; } }

		public Transform transform { get { return gameObjectRef.transform; } }

		public string tag
		{
			get { return gameObjectRef.tag; }
			set { gameObjectRef.tag = value; }
		}

		/// <summary>
		/// An undefined tag just gives false here; Unity reports the tag as not defined.
		/// </summary>
		public bool CompareTag(string tag) { return gameObjectRef.tag == tag; }

		public Component GetComponent(Type type) { return gameObjectRef.GetComponent(type); }

		public Component GetComponent(string type) { return gameObjectRef.GetComponent(type); }

		public T GetComponent<T>() { return gameObjectRef.GetComponent<T>(); }

		public Component[] GetComponents(Type type) { return gameObjectRef.GetComponents(type); }

		public T[] GetComponents<T>() { return gameObjectRef.GetComponents<T>(); }

		public T GetComponentInChildren<T>() { return gameObjectRef.GetComponentInChildren<T>(); }

		public T GetComponentInChildren<T>(bool includeInactive) { return gameObjectRef.GetComponentInChildren<T>(includeInactive); }

		public Component GetComponentInChildren(Type type) { return gameObjectRef.GetComponentInChildren(type); }

		public T[] GetComponentsInChildren<T>() { return gameObjectRef.GetComponentsInChildren<T>(); }

		public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObjectRef.GetComponentsInChildren<T>(includeInactive); }

		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return gameObjectRef.GetComponentsInChildren(type, includeInactive); }

		public T GetComponentInParent<T>() { return gameObjectRef.GetComponentInParent<T>(); }

		public Component GetComponentInParent(Type type) { return gameObjectRef.GetComponentInParent(type); }

		public T[] GetComponentsInParent<T>(bool includeInactive = false) { return gameObjectRef.GetComponentsInParent<T>(includeInactive); }

		public void SendMessage(string methodName) { gameObjectRef.SendMessage(methodName); }

		public void SendMessage(string methodName, object value) { gameObjectRef.SendMessage(methodName, value); }

		public void SendMessage(string methodName, SendMessageOptions options) { gameObjectRef.SendMessage(methodName, options); }

		public void SendMessage(string methodName, object value, SendMessageOptions options) { gameObjectRef.SendMessage(methodName, value, options); }

		public void BroadcastMessage(string methodName) { gameObjectRef.BroadcastMessage(methodName); }

		public void BroadcastMessage(string methodName, object parameter) { gameObjectRef.BroadcastMessage(methodName, parameter); }

		public void BroadcastMessage(string methodName, SendMessageOptions options) { gameObjectRef.BroadcastMessage(methodName, options); }

		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { gameObjectRef.BroadcastMessage(methodName, parameter, options); }

		internal override void DestroyNow()
		{
			if (destroyed) return;
			// Unity refuses to destroy a Transform; this stub instead destroys the whole
			// GameObject that owns it.
			if (this is Transform)
			{
				gameObjectRef.DestroyNow();
				return;
			}
			if (this is Behaviour b && b.awoken)
			{
				if (b.enabled && gameObjectRef.activeInHierarchy) UnityHost.Call(b, "OnDisable", null, false);
				UnityHost.Call(b, "OnDestroy", null, false);
			}
			destroyed = true;
			if (this is MonoBehaviour mb) mb.StopEverything();
			gameObjectRef.components.Remove(this);
		}
	}

	public class Behaviour : Component
	{
		internal bool enabledFlag = true;
		internal bool awoken;

		public bool enabled
		{
			get { return enabledFlag; }
			set
			{
				if (enabledFlag == value) return;
				enabledFlag = value;
				if (!awoken || destroyed || !gameObject.activeInHierarchy) return;
				UnityHost.Call(this, value ? "OnEnable" : "OnDisable", null, false);
			}
		}

		public bool isActiveAndEnabled { get { return enabledFlag && !destroyed && gameObject.activeInHierarchy; } }
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal Func<bool> waitUntil;
		internal bool endOfFrame;
		internal bool done;
		internal string methodName;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			stack.Push(routine);
		}

		// Runs the routine until its next yield; answers false when it has ended.
		internal void Step()
		{
			waitUntil = null;
			endOfFrame = false;
			while (!done && stack.Count > 0)
			{
				IEnumerator top = stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					done = true;
					break;
				}
				if (!more)
				{
					stack.Pop();
					continue;
				}
				object current = top.Current;
				if (current is IEnumerator nested)
				{
					stack.Push(nested);
					continue;
				}
				int frame = Time.frameCount;
				if (current is WaitForSeconds wait)
				{
					float until = Time.time + wait.seconds;
					waitUntil = () => Time.time >= until;
				}
				else if (current is WaitForEndOfFrame) endOfFrame = true;
				else if (current is Coroutine other) waitUntil = () => other.done;
				else if (current is WWW www) waitUntil = () => www.isDone;
				else waitUntil = () => Time.frameCount > frame;
				return;
			}
			done = true;
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;
		internal readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal readonly List<UnityHost.Invocation> invocations = new List<UnityHost.Invocation>();

		public static void print(object message) { Debug.Log(message); }

		public bool useGUILayout { get; set; }

		/// <summary>
		/// The object's active state is not checked: Unity will not start a coroutine on an
		/// inactive GameObject, but this stub starts it and steps it at once.
		/// </summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine co = new Coroutine(this, routine);
			coroutines.Add(co);
			co.Step();
			if (co.done) coroutines.Remove(co);
			return co;
		}

		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

		public Coroutine StartCoroutine(string methodName, object value)
		{
			IEnumerator routine = (IEnumerator)UnityHost.Invoke(this, methodName, value);
			Coroutine co = StartCoroutine(routine);
			co.methodName = methodName;
			return co;
		}

		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine co in coroutines.Where(c => c.methodName == methodName).ToList()) Stop(co);
		}

		public void StopCoroutine(IEnumerator routine)
		{
			foreach (Coroutine co in coroutines.Where(c => c.stack.Contains(routine)).ToList()) Stop(co);
		}

		public void StopCoroutine(Coroutine routine) { if (routine != null) Stop(routine); }

		public void StopAllCoroutines() { foreach (Coroutine co in coroutines.ToList()) Stop(co); }

		void Stop(Coroutine co)
		{
			co.done = true;
			coroutines.Remove(co);
		}

		public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, -1f); }

		/// <summary>
		/// The rate is not checked here, unlike Unity, which rejects a repeat rate at or near zero;
		/// Invoke above passes -1 to mean a single call.
		/// </summary>
		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			invocations.Add(new UnityHost.Invocation { methodName = methodName, due = Time.time + time, repeatRate = repeatRate });
		}

		public void CancelInvoke() { invocations.Clear(); }

		public void CancelInvoke(string methodName) { invocations.RemoveAll(i => i.methodName == methodName); }

		public bool IsInvoking() { return invocations.Count > 0; }

		public bool IsInvoking(string methodName) { return invocations.Any(i => i.methodName == methodName); }

		internal void StopEverything()
		{
			StopAllCoroutines();
			invocations.Clear();
		}
	}
}
