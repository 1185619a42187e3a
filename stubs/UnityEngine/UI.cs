// Stand-in for Unity's UnityEngine.UI namespace: the game only imports it (`using UnityEngine.UI;`)
// and uses none of its types, so the namespace is kept alive by one internal marker type.
namespace UnityEngine.UI
{
	internal static class NamespaceMarker { }
}
