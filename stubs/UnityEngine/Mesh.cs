// Stand-in for Unity's Mesh and MeshFilter: a mesh keeps its vertex data and, as in Unity, recomputes
// its bounds when its vertices are set; a MeshFilter holds a mesh. Nothing is drawn.
namespace UnityEngine
{
	public sealed class Mesh : Object
	{
		Vector3[] mVertices = new Vector3[0];
		Vector2[] mUv = new Vector2[0];
		int[] mTriangles = new int[0];
		Vector3[] mNormals = new Vector3[0];
		Bounds mBounds;

		// The mesh filter this mesh was copied for by MeshFilter.mesh, if any.
		internal MeshFilter instanceOwner;

		public Mesh() { name = ""; }

		internal Mesh(Mesh source)
		{
			name = source.name;
			mVertices = (Vector3[])source.mVertices.Clone();
			mUv = (Vector2[])source.mUv.Clone();
			mTriangles = (int[])source.mTriangles.Clone();
			mNormals = (Vector3[])source.mNormals.Clone();
			mBounds = source.mBounds;
		}

		// The getters hand out copies, as Unity does.
		public Vector3[] vertices
		{
			get { return (Vector3[])mVertices.Clone(); }
			set { mVertices = value == null ? new Vector3[0] : (Vector3[])value.Clone(); RecalculateBounds(); }
		}

		public Vector2[] uv
		{
			get { return (Vector2[])mUv.Clone(); }
			set { mUv = value == null ? new Vector2[0] : (Vector2[])value.Clone(); }
		}

		public int[] triangles
		{
			get { return (int[])mTriangles.Clone(); }
			set { mTriangles = value == null ? new int[0] : (int[])value.Clone(); }
		}

		public Vector3[] normals
		{
			get { return (Vector3[])mNormals.Clone(); }
			set { mNormals = value == null ? new Vector3[0] : (Vector3[])value.Clone(); }
		}

		public Bounds bounds
		{
			get { return mBounds; }
			set { mBounds = value; }
		}

		void RecalculateBounds()
		{
			if (mVertices.Length == 0)
			{
				mBounds = new Bounds(Vector3.zero, Vector3.zero);
				return;
			}
			Vector3 min = mVertices[0], max = mVertices[0];
			foreach (Vector3 v in mVertices)
			{
				min = Vector3.Min(min, v);
				max = Vector3.Max(max, v);
			}
			mBounds = new Bounds((min + max) * 0.5f, max - min);
		}

		public void Optimize() { }

	}

	public sealed class MeshFilter : Component
	{
		Mesh mMesh;

		public Mesh sharedMesh { get { return mMesh; } set { mMesh = value; } }

		// As in Unity: the first read gives this filter its own copy of a mesh it shares (a new empty
		// mesh when it has none); a mesh assigned here is used as this filter's own.
		public Mesh mesh
		{
			get
			{
				if (mMesh == null)
				{
					mMesh = new Mesh();
					mMesh.instanceOwner = this;
				}
				else if (!ReferenceEquals(mMesh.instanceOwner, this))
				{
					Mesh copy = new Mesh(mMesh);
					copy.name = mMesh.name + " Instance";
					copy.instanceOwner = this;
					mMesh = copy;
				}
				return mMesh;
			}
			set
			{
				mMesh = value;
				if (value != null && value.instanceOwner == null)
					value.instanceOwner = this;
			}
		}
	}
}
