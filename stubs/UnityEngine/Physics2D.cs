// Stand-in for Unity's Physics2D: no simulation; ray and line queries are answered geometrically from the enabled colliders
// of active objects, and the ignore tables are kept. Contact and trigger messages are sent by the host with Collision2D/Collider2D.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct RaycastHit2D
	{
		public Collider2D collider { get; internal set; }
		public Vector2 point { get; internal set; }
		public Vector2 normal { get; internal set; }
		public Vector2 centroid { get; internal set; }
		public float distance { get; internal set; }
		public float fraction { get; internal set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
		public Rigidbody2D rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }

		public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
	}

	public struct ContactPoint2D
	{
		public Vector2 point { get; private set; }
		public Vector2 normal { get; private set; }
		public Collider2D collider { get; private set; }
		public Collider2D otherCollider { get; private set; }

		/// <summary>For the host: a contact to put in a Collision2D.</summary>
		public ContactPoint2D(Vector2 point, Vector2 normal, Collider2D collider = null, Collider2D otherCollider = null)
		{
			this.point = point; this.normal = normal; this.collider = collider; this.otherCollider = otherCollider;
		}
	}

	public class Collision2D
	{
		/// <summary>The other object's collider, as in Unity.</summary>
		public Collider2D collider { get; private set; }
		public ContactPoint2D[] contacts { get; private set; }
		public Vector2 relativeVelocity { get; private set; }
		public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
		public Rigidbody2D rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }

		/// <summary>For the host, which sends OnCollision*2D itself: collider is the other object's collider.</summary>
		public Collision2D(Collider2D collider, Vector2 relativeVelocity, params ContactPoint2D[] contacts)
		{
			this.collider = collider; this.relativeVelocity = relativeVelocity; this.contacts = contacts ?? new ContactPoint2D[0];
		}
	}

	public static class Physics2D
	{
		public const int IgnoreRaycastLayer = 1 << 2;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
		public const int AllLayers = ~0;

		static readonly HashSet<(int, int)> ignoredPairs = new HashSet<(int, int)>();
		static readonly HashSet<(int, int)> ignoredLayers = new HashSet<(int, int)>();

		static (int, int) Key(int a, int b) { return a < b ? (a, b) : (b, a); }

		// For UnityHost.Reset: forgets the ignore tables.
		internal static void HostReset()
		{
			ignoredPairs.Clear();
			ignoredLayers.Clear();
		}

		public static void IgnoreCollision(Collider2D collider1, Collider2D collider2, bool ignore = true)
		{
			var key = Key(collider1.GetInstanceID(), collider2.GetInstanceID());
			if (ignore) ignoredPairs.Add(key); else ignoredPairs.Remove(key);
		}

		public static bool GetIgnoreCollision(Collider2D collider1, Collider2D collider2)
		{
			return ignoredPairs.Contains(Key(collider1.GetInstanceID(), collider2.GetInstanceID()));
		}

		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
		{
			if (ignore) ignoredLayers.Add(Key(layer1, layer2)); else ignoredLayers.Remove(Key(layer1, layer2));
		}

		public static bool GetIgnoreLayerCollision(int layer1, int layer2)
		{
			return ignoredLayers.Contains(Key(layer1, layer2));
		}

		/// <summary>A negative distance casts the other way, as Unity's 2D queries do.</summary>
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			List<RaycastHit2D> hits = Cast(origin, direction, distance, layerMask);
			return hits.Count > 0 ? hits[0] : new RaycastHit2D();
		}

		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast(origin, direction, distance, layerMask).ToArray();
		}

		public static RaycastHit2D[] LinecastAll(Vector2 start, Vector2 end, int layerMask = DefaultRaycastLayers)
		{
			Vector2 d = end - start;
			return Cast(start, d, d.magnitude, layerMask).ToArray();
		}

		// Hits of every enabled collider on an active object in the mask, nearest first; triggers included and a ray that
		// starts inside a collider hits it at distance 0 (Unity's default queriesHitTriggers / queriesStartInColliders).
		static List<RaycastHit2D> Cast(Vector2 origin, Vector2 direction, float distance, int layerMask)
		{
			if (distance < 0f) { distance = -distance; direction = -direction; }
			Vector2 d = direction.normalized;
			List<RaycastHit2D> hits = new List<RaycastHit2D>();
			Collider2D[] colliders = Object.FindObjectsOfType(typeof(Collider2D)) as Collider2D[];
			if (colliders == null) return hits;
			foreach (Collider2D c in colliders)
			{
				if (c == null || !c.enabled || !c.gameObject.activeInHierarchy || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
				float s; Vector2 n;
				if (!c.Cast(origin, d, distance, out s, out n)) continue;
				Vector2 p = origin + d * s;
				hits.Add(new RaycastHit2D {
					collider = c, point = p, centroid = p, normal = n, distance = s,
					fraction = float.IsPositiveInfinity(distance) || distance == 0f ? 0f : s / distance });
			}
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits;
		}
	}
}
