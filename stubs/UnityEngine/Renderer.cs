// Stand-in for Unity's Renderer, MeshRenderer, SkinnedMeshRenderer and SpriteRenderer: they keep
// their materials, flags, sorting and sprite; material(s) give this renderer its own copies as in
// Unity (the first read clones the shared materials, which then become the shared ones); bounds
// are the mesh's or sprite's bounds placed by the transform. A sprite renderer starts with the
// shared "Sprites-Default" material, as in Unity. Nothing is drawn.
namespace UnityEngine
{
	public class Renderer : Component
	{
		Material[] mMaterials = new Material[0];
		bool mEnabled = true;

		public bool enabled
		{
			get { return mEnabled; }
			set { mEnabled = value; }
		}

		// Mesh renderers cast and receive shadows by default; sprite renderers do not (as in Unity).
		public bool castShadows { get; set; } = true;
		public bool receiveShadows { get; set; } = true;
		public string sortingLayerName { get; set; } = "Default";
		public int sortingOrder { get; set; }

		// Seen by some enabled camera (see Camera.Sees).
		public bool isVisible
		{
			get
			{
				if (!mEnabled || !gameObject.activeInHierarchy)
					return false;
				Bounds world = bounds;
				foreach (Camera camera in FindObjectsOfType<Camera>())
				{
					if (camera.enabled && camera.Sees(world))
						return true;
				}
				return false;
			}
		}

		public Material sharedMaterial
		{
			get { return mMaterials.Length > 0 ? mMaterials[0] : null; }
			set
			{
				// A new array each time: a copied renderer may share the old one.
				Material[] materials = (Material[])mMaterials.Clone();
				if (materials.Length == 0)
					materials = new Material[1];
				materials[0] = value;
				mMaterials = materials;
			}
		}

		public Material[] sharedMaterials
		{
			get { return (Material[])mMaterials.Clone(); }
		}

		public Material material
		{
			get
			{
				if (mMaterials.Length == 0)
					return null;
				MakeOwn(0);
				return mMaterials[0];
			}
		}

		public Material[] materials
		{
			get
			{
				for (int i = 0; i < mMaterials.Length; i++)
					MakeOwn(i);
				return (Material[])mMaterials.Clone();
			}
		}

		// Replaces the shared material at index with this renderer's own copy, once.
		void MakeOwn(int index)
		{
			Material shared = mMaterials[index];
			if (shared == null || ReferenceEquals(shared.instanceOwner, this))
				return;
			Material copy = new Material(shared);
			copy.name = shared.name + " (Instance)";
			copy.instanceOwner = this;
			Material[] materials = (Material[])mMaterials.Clone();
			materials[index] = copy;
			mMaterials = materials;
		}

		public virtual Bounds bounds
		{
			get { return new Bounds(transform.position, Vector3.zero); }
		}

		// Local bounds placed in the world by this object's position and scale.
		internal Bounds ToWorld(Bounds local)
		{
			Vector3 scale = transform.lossyScale;
			Vector3 center = transform.position + Vector3.Scale(local.center, scale);
			Vector3 size = Vector3.Scale(local.size, scale);
			return new Bounds(center, new Vector3(Mathf.Abs(size.x), Mathf.Abs(size.y), Mathf.Abs(size.z)));
		}
	}

	public class MeshRenderer : Renderer
	{
		public override Bounds bounds
		{
			get
			{
				MeshFilter filter = GetComponent<MeshFilter>();
				return filter != null && filter.sharedMesh != null ? ToWorld(filter.sharedMesh.bounds) : base.bounds;
			}
		}
	}

	public class SkinnedMeshRenderer : Renderer
	{
		public Bounds localBounds { get; set; }

		public override Bounds bounds
		{
			get { return ToWorld(localBounds); }
		}
	}

	public sealed class SpriteRenderer : Renderer
	{
		static Material defaultMaterial;

		// As in Unity, a new sprite renderer draws with the shared "Sprites-Default" material.
		public SpriteRenderer()
		{
			if (defaultMaterial == null)
				defaultMaterial = new Material(Shader.Find("Sprites/Default")) { name = "Sprites-Default" };
			sharedMaterial = defaultMaterial;
			castShadows = false;
			receiveShadows = false;
		}

		public Sprite sprite { get; set; }
		public Color color { get; set; } = new Color(1f, 1f, 1f, 1f);

		public override Bounds bounds
		{
			get { return sprite != null ? ToWorld(sprite.bounds) : base.bounds; }
		}
	}
}
