// Stand-in for UnityEngine.GameObject: components, active state, tags and layers, lookups and messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool keepOnLoad;
		internal bool isPrefab;
		internal bool inScene;
		bool active = true;

		/// <summary>
		/// Any string can be assigned to this tag, unlike Unity, where setting a tag that is not
		/// defined in the project throws an exception.
		/// </summary>
		public string tag = "Untagged";
		/// <summary>
		/// Any integer is accepted here, unlike Unity, where a layer outside the range 0 to 31 is
		/// rejected with a logged error.
		/// </summary>
		public int layer;
		public bool isStatic;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, new Type[0]) { }

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			isPrefab = UnityHost.buildingPrefab;
			AddComponentInternal(typeof(Transform));
			if (!isPrefab) AddToScene();
			foreach (Type t in components) AddComponent(t);
		}

		GameObject(bool bare) { }

		public Transform transform { get { return (Transform)components[0]; } }

		public GameObject gameObject { get { return this; } }

		public bool activeSelf { get { return active; } }

		public bool activeInHierarchy
		{
			get
			{
				if (destroyed || isPrefab) return false;
				for (Transform t = transform; t != null; t = t.parent)
					if (!t.gameObject.active) return false;
				return true;
			}
		}

		public void SetActive(bool value)
		{
			if (active == value) return;
			List<Behaviour> before = ActiveBehavioursBelow();
			active = value;
			UnityHost.UpdateActivation(this, before);
		}

		internal List<Behaviour> ActiveBehavioursBelow()
		{
			List<Behaviour> result = new List<Behaviour>();
			foreach (GameObject go in HierarchyBelow())
				if (go.activeInHierarchy)
					foreach (Component c in go.components)
						if (c is Behaviour b && b.enabled && b.awoken) result.Add(b);
			return result;
		}

		internal IEnumerable<GameObject> HierarchyBelow()
		{
			yield return this;
			foreach (Transform child in transform.children.ToList())
				foreach (GameObject go in child.gameObject.HierarchyBelow())
					yield return go;
		}

		internal void AddToScene()
		{
			foreach (GameObject go in HierarchyBelow())
			{
				go.isPrefab = false;
				if (!go.inScene) UnityHost.sceneObjects.Add(go);
				go.inScene = true;
			}
			UnityHost.UpdateActivation(this, new List<Behaviour>());
		}

		/// <summary>
		/// This is a plain string comparison, so a tag that is not defined simply gives false,
		/// unlike Unity, which reports an error for a tag not defined in the project.
		/// </summary>
		public bool CompareTag(string tag) { return this.tag == tag; }

		Component AddComponentInternal(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObjectRef = this;
			c.name = name;
			components.Add(c);
			return c;
		}

		public Component AddComponent(Type type)
		{
			Component c = AddComponentInternal(type);
			foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public))
				if (f.FieldType.IsArray && f.GetValue(c) == null && !typeof(Delegate).IsAssignableFrom(f.FieldType))
					f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
			foreach (RequireComponent r in type.GetCustomAttributes<RequireComponent>(true))
				if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
			if (c is Behaviour b && activeInHierarchy) UnityHost.Wake(b);
			return c;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		internal static bool Matches(Component c, Type type) { return !c.destroyed && type.IsInstanceOfType(c); }

		internal static bool Matches(Component c, string typeName)
		{
			if (c.destroyed) return false;
			for (Type t = c.GetType(); t != null; t = t.BaseType)
				if (t.Name == typeName) return true;
			return c.GetType().GetInterfaces().Any(i => i.Name == typeName);
		}

		public Component GetComponent(Type type) { return components.FirstOrDefault(c => Matches(c, type)); }

		public Component GetComponent(string type) { return components.FirstOrDefault(c => Matches(c, type)); }

		public T GetComponent<T>() { return (T)(object)components.FirstOrDefault(c => Matches(c, typeof(T))); }

		public Component[] GetComponents(Type type) { return components.Where(c => Matches(c, type)).ToArray(); }

		public T[] GetComponents<T>() { return components.Where(c => Matches(c, typeof(T))).Cast<T>().ToArray(); }

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return HierarchyBelow().Where(go => includeInactive || go.activeInHierarchy)
				.SelectMany(go => go.components.Where(c => Matches(c, typeof(T)))).Cast<T>().ToArray();
		}

		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
		{
			return HierarchyBelow().Where(go => includeInactive || go.activeInHierarchy)
				.SelectMany(go => go.components.Where(c => Matches(c, type))).ToArray();
		}

		public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>(false).FirstOrDefault(); }

		public T GetComponentInChildren<T>(bool includeInactive) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }

		public Component GetComponentInChildren(Type type) { return GetComponentsInChildren(type).FirstOrDefault(); }

		public T[] GetComponentsInParent<T>(bool includeInactive = false)
		{
			List<T> result = new List<T>();
			for (Transform t = transform; t != null; t = t.parent)
				if (includeInactive || t.gameObject.activeInHierarchy)
					result.AddRange(t.gameObject.GetComponents<T>());
			return result.ToArray();
		}

		public T GetComponentInParent<T>() { return GetComponentsInParent<T>().FirstOrDefault(); }

		public Component GetComponentInParent(Type type)
		{
			for (Transform t = transform; t != null; t = t.parent)
				if (t.gameObject.activeInHierarchy && t.gameObject.GetComponent(type) != null) return t.gameObject.GetComponent(type);
			return null;
		}

		public static GameObject Find(string name)
		{
			foreach (GameObject go in UnityHost.SceneObjects())
			{
				if (!go.activeInHierarchy) continue;
				if (name.Contains("/"))
				{
					string path = name.TrimStart('/');
					string first = path.Split('/')[0];
					if (go.transform.parent == null && go.name == first)
					{
						Transform found = path == first ? go.transform : go.transform.Find(path.Substring(first.Length + 1));
						if (found != null && found.gameObject.activeInHierarchy) return found.gameObject;
					}
				}
				else if (go.name == name) return go;
			}
			return null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return UnityHost.SceneObjects().Where(go => go.activeInHierarchy && go.tag == tag).ToArray();
		}

		public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }

		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }

		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }

		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!activeInHierarchy) return;
			bool received = false;
			foreach (Component c in components.ToList())
				if (c is MonoBehaviour mb && !mb.destroyed)
					received |= UnityHost.Call(mb, methodName, value, true);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }

		public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }

		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }

		/// <summary>
		/// The options argument is ignored and each object is sent the message with
		/// DontRequireReceiver, so no error is logged when nothing receives it, unlike Unity, which
		/// logs an error under RequireReceiver.
		/// </summary>
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			foreach (GameObject go in HierarchyBelow().ToList())
				go.SendMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
		}

		internal override void DestroyNow()
		{
			if (destroyed) return;
			transform.SetParent(null, true);
			foreach (GameObject go in HierarchyBelow().Reverse().ToList())
				go.DestroySelf();
		}

		void DestroySelf()
		{
			bool wasActive = activeInHierarchy;
			foreach (Component c in components.ToList())
			{
				if (wasActive && c is Behaviour b && b.enabled && b.awoken) UnityHost.Call(b, "OnDisable", null, false);
				if (c is Behaviour bd && bd.awoken) UnityHost.Call(bd, "OnDestroy", null, false);
				c.destroyed = true;
				if (c is MonoBehaviour mb) mb.StopEverything();
			}
			destroyed = true;
			UnityHost.sceneObjects.Remove(this);
		}

		// The copy of a hierarchy that Instantiate makes: objects and components, not yet in the scene.
		internal static GameObject CopyHierarchy(GameObject source, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(true);
			copy.name = source.name;
			copy.tag = source.tag;
			copy.layer = source.layer;
			copy.active = source.active;
			copy.isPrefab = true;
			map[source] = copy;
			foreach (Component c in source.components)
			{
				if (c.destroyed) continue;
				Component cc = c is Transform ? new Transform() : (Component)Activator.CreateInstance(c.GetType(), true);
				cc.gameObjectRef = copy;
				cc.name = source.name;
				if (cc is Behaviour bc) bc.enabledFlag = ((Behaviour)c).enabledFlag;
				copy.components.Add(cc);
				map[c] = cc;
			}
			Transform st = source.transform, ct = copy.transform;
			ct.localPosition = st.localPosition;
			ct.localRotation = st.localRotation;
			ct.localScale = st.localScale;
			foreach (Transform child in st.children)
			{
				if (child.destroyed) continue;
				GameObject childCopy = CopyHierarchy(child.gameObject, map);
				childCopy.transform.parentRef = ct;
				ct.children.Add(childCopy.transform);
			}
			return copy;
		}
	}
}
