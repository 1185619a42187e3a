// Stand-in for Unity's Gizmos: editor drawing; the colour is kept and nothing is drawn.
namespace UnityEngine
{
	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;

		public static void DrawRay(Vector3 from, Vector3 direction) { }
	}
}
