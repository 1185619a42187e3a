// Stand-in for Unity's 2D colliders: they keep their shape and answer Physics2D's geometric queries in world space; nothing is simulated.
using System.Collections.Generic;

namespace UnityEngine
{
	public class PhysicsMaterial2D : Object
	{
		public float friction { get; set; } = 0.4f;
		public float bounciness { get; set; }

		public PhysicsMaterial2D() { }
		public PhysicsMaterial2D(string name) { this.name = name; }
	}

	public class Collider2D : Behaviour
	{
		public Vector2 offset { get; set; }
		public bool isTrigger { get; set; }
		public PhysicsMaterial2D sharedMaterial { get; set; }

		public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }

		/// <summary>World axis-aligned box of the shape (z centre 0, no depth).</summary>
		public Bounds bounds
		{
			get
			{
				Vector2 min = new Vector2(float.MaxValue, float.MaxValue), max = new Vector2(float.MinValue, float.MinValue);
				if (!Extent(ref min, ref max)) min = max = transform.position;
				return new Bounds((Vector3)((min + max) * 0.5f), (Vector3)(max - min));
			}
		}

		/// <summary>The world outline (closed loops) of a polygonal shape; none for the base class and circles.</summary>
		internal virtual List<Vector2[]> WorldPaths() { return new List<Vector2[]>(); }

		internal virtual bool Extent(ref Vector2 min, ref Vector2 max)
		{
			bool any = false;
			foreach (Vector2[] path in WorldPaths())
				foreach (Vector2 p in path)
				{
					min = new Vector2(System.MathF.Min(min.x, p.x), System.MathF.Min(min.y, p.y));
					max = new Vector2(System.MathF.Max(max.x, p.x), System.MathF.Max(max.y, p.y));
					any = true;
				}
			return any;
		}

		internal Vector2 World(Vector2 local) { return transform.TransformPoint(new Vector3(local.x, local.y, 0f)); }

		/// <summary>Ray o + d*s (d unit, 0 &lt;= s &lt;= max): nearest entry; a start inside hits at s = 0 with normal -d.</summary>
		internal virtual bool Cast(Vector2 o, Vector2 d, float max, out float s, out Vector2 normal)
		{
			s = float.PositiveInfinity; normal = Vector2.zero;
			List<Vector2[]> paths = WorldPaths();
			bool inside = false;
			foreach (Vector2[] path in paths)
			{
				for (int i = 0, j = path.Length - 1; i < path.Length; j = i++)
				{
					Vector2 a = path[j], e = path[i] - a, ao = a - o;
					if ((path[i].y > o.y) != (a.y > o.y) && o.x < a.x + (o.y - a.y) / (path[i].y - a.y) * e.x) inside = !inside;
					float den = Cross(d, e);
					if (Mathf.Abs(den) < 1e-9f) continue;
					float t = Cross(ao, e) / den, u = Cross(ao, d) / den;
					if (t < 0f || t > max || u < 0f || u > 1f || t >= s) continue;
					s = t;
					normal = new Vector2(e.y, -e.x).normalized;
					if (Dot(normal, d) > 0f) normal = -normal;
				}
			}
			if (inside) { s = 0f; normal = -d; }
			return inside || !float.IsPositiveInfinity(s);
		}

		internal static float Cross(Vector2 a, Vector2 b) { return a.x * b.y - a.y * b.x; }
		internal static float Dot(Vector2 a, Vector2 b) { return a.x * b.x + a.y * b.y; }
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = new Vector2(1f, 1f);

		internal override List<Vector2[]> WorldPaths()
		{
			Vector2 h = size * 0.5f, c = offset;
			return new List<Vector2[]> { new[] {
				World(c + new Vector2(-h.x, -h.y)), World(c + new Vector2(h.x, -h.y)),
				World(c + new Vector2(h.x, h.y)), World(c + new Vector2(-h.x, h.y)) } };
		}
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius { get; set; } = 0.5f;

		float WorldRadius()
		{
			Vector3 s = transform.lossyScale;
			return radius * System.MathF.Max(Mathf.Abs(s.x), Mathf.Abs(s.y));
		}

		internal override bool Extent(ref Vector2 min, ref Vector2 max)
		{
			Vector2 c = World(offset), r = new Vector2(WorldRadius(), WorldRadius());
			min = c - r; max = c + r;
			return true;
		}

		internal override bool Cast(Vector2 o, Vector2 d, float max, out float s, out Vector2 normal)
		{
			Vector2 c = World(offset), m = o - c;
			float r = WorldRadius(), b = Dot(m, d), q = Dot(m, m) - r * r;
			s = 0f; normal = -d;
			if (q <= 0f) return true;
			float disc = b * b - q;
			if (disc < 0f) return false;
			s = -b - System.MathF.Sqrt(disc);
			if (s < 0f || s > max) return false;
			normal = (o + d * s - c).normalized;
			return true;
		}
	}

	public class PolygonCollider2D : Collider2D
	{
		/// <summary>
		/// The points getter returns this stored path 0 array itself, so writing into it reshapes
		/// the collider; Unity's getter returns a copy.
		/// </summary>
		List<Vector2[]> paths = new List<Vector2[]> { new Vector2[0] };

		public int pathCount { get { return paths.Count; } }

		/// <summary>Path 0, in local space.</summary>
		public Vector2[] points { get { return paths[0]; } set { SetPath(0, value); } }

		/// <summary>
		/// An index at or past pathCount grows the list with empty paths here, while Unity rejects
		/// an out-of-range index; pathCount also has no setter here, unlike Unity's.
		/// </summary>
		public void SetPath(int index, Vector2[] points)
		{
			paths = new List<Vector2[]>(paths); // never shares a list with the object this one was copied from
			while (paths.Count <= index) paths.Add(new Vector2[0]);
			paths[index] = (Vector2[])points.Clone();
		}

		internal override List<Vector2[]> WorldPaths()
		{
			List<Vector2[]> world = new List<Vector2[]>();
			foreach (Vector2[] path in paths)
			{
				Vector2[] w = new Vector2[path.Length];
				for (int i = 0; i < path.Length; i++) w[i] = World(path[i] + offset);
				world.Add(w);
			}
			return world;
		}
	}
}
