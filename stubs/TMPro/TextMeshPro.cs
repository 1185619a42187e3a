// Stand-in for TextMeshPro's TMPro.TextMeshPro: a text component on a mesh that keeps its string; nothing is drawn.
using UnityEngine;

namespace TMPro
{
	[RequireComponent(typeof(MeshRenderer))]
	public class TextMeshPro : MonoBehaviour
	{
		[SerializeField] string m_text = "";

		public string text { get { return m_text; } set { m_text = value; } }
	}
}
