// Stand-in for Unity's Camera: keeps its projection settings; Camera.main is the first enabled
// camera tagged "MainCamera"; ScreenToWorldPoint maps screen pixels (Screen.width x Screen.height)
// through the camera's position and rotation as Unity's projection would; a renderer is visible
// when its bounds lie in an enabled camera's view. Nothing is rendered.
namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;

		public static Camera main
		{
			get
			{
				foreach (Camera camera in FindObjectsOfType<Camera>())
				{
					if (camera.enabled && camera.gameObject.tag == "MainCamera")
						return camera;
				}
				return null;
			}
		}

		// Whether world bounds lie in this camera's view (the camera looks along its +z, unrotated,
		// as the game's 2D cameras do); used for Renderer.isVisible.
		internal bool Sees(Bounds bounds)
		{
			Vector3 eye = transform.position;
			float depth = bounds.center.z - eye.z;
			if (depth + bounds.extents.z < nearClipPlane || depth - bounds.extents.z > farClipPlane)
				return false;
			float halfHeight = orthographic ? orthographicSize : Mathf.Max(depth, nearClipPlane) * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			float halfWidth = Screen.height > 0 ? halfHeight * Screen.width / Screen.height : halfHeight;
			return Mathf.Abs(bounds.center.x - eye.x) <= halfWidth + bounds.extents.x
				&& Mathf.Abs(bounds.center.y - eye.y) <= halfHeight + bounds.extents.y;
		}

		// position.z is the distance in front of the camera, as in Unity.
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float w = Screen.width, h = Screen.height;
			float halfHeight = orthographic ? orthographicSize : position.z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			float halfWidth = h > 0 ? halfHeight * w / h : halfHeight;
			float x = w > 0 ? (position.x / w * 2f - 1f) * halfWidth : 0f;
			float y = h > 0 ? (position.y / h * 2f - 1f) * halfHeight : 0f;
			return transform.position + transform.rotation * new Vector3(x, y, position.z);
		}
	}
}

namespace UnityEngine
{
	// Stand-in for Unity's Canvas (used through Vectrosity's VectorLine.canvas): keeps its render
	// mode and camera; nothing is drawn.
	public sealed class Canvas : Behaviour
	{
		public RenderMode renderMode { get; set; }
		public Camera worldCamera { get; set; }
	}
}
