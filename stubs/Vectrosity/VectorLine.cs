// Stand-in for Vectrosity's VectorLine and LineType: a line keeps its points, material, width, type
// and texture scale, and counts its Draw calls; the shared canvas keeps its camera and render mode.
// Nothing is drawn.
using UnityEngine;

namespace Vectrosity
{
	public enum LineType { Continuous, Discrete, Points }

	public class VectorLine
	{
		static Canvas s_canvas;

		public string name;
		public Vector3[] points3;
		public Material material;
		public float lineWidth;
		public LineType lineType;
		public float textureScale = 1f;
		public int drawCount;

		public VectorLine(string name, Vector3[] points, Material material, float width, LineType lineType)
		{
			this.name = name;
			points3 = points;
			this.material = material;
			lineWidth = width;
			this.lineType = lineType;
		}

		public static Canvas canvas
		{
			get
			{
				if (s_canvas == null) s_canvas = new GameObject("VectorCanvas").AddComponent<Canvas>();
				return s_canvas;
			}
		}

		public static void SetCanvasCamera(Camera camera) { canvas.worldCamera = camera; }

		public void Draw() { drawCount++; }
	}
}
