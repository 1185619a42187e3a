/*
 * Keeps a mesh's bounds large enough to contain the displacement set by the material's _BumpScale
 * value, so the enlarged box follows that value as it changes each frame.
 */
using UnityEngine;


public class UpdateDeformBound : MonoBehaviour {

	#region Member variables

	private Mesh	mesh;
	private float	meshOrigRadius;

	private int		bumpScaleID;
	private Renderer goRenderer;

	#endregion


	#region MonoBehaviour methods

	void Start () 
	{
		//store the renderer
		goRenderer = GetComponent<Renderer>();
		MeshFilter meshFilter = GetComponent<MeshFilter>();
		if (meshFilter != null && meshFilter.mesh != null)
		{
			mesh          = meshFilter.mesh;
			meshOrigRadius = Mathf.Max(mesh.bounds.extents.x, Mathf.Max(mesh.bounds.extents.y, mesh.bounds.extents.z));
		}

		bumpScaleID		= Shader.PropertyToID("_BumpScale");
	}

	// The mesh read from the filter is this object's own copy.
	void OnDestroy ()
	{
		if (mesh != null)
		{
			Destroy(mesh);
		}
	}
	
	void Update () 
	{
		if(mesh != null && goRenderer.material.HasProperty(bumpScaleID)) 
		{
			float bumpScale			= goRenderer.material.GetFloat(bumpScaleID);
			// For example, extents (1, 2, 0.5) give a radius of 2, and a bump scale of 0.25 makes
			// each half side 2.5 around the centre.
			float deformBound		= meshOrigRadius+2*bumpScale;
			Bounds currentBounds  	= mesh.bounds;
			currentBounds.min		= mesh.bounds.center - new Vector3(deformBound, deformBound, deformBound);
			currentBounds.max		= mesh.bounds.center + new Vector3(deformBound, deformBound, deformBound);
			mesh.bounds				= currentBounds;
		}
	}

	#endregion
}
