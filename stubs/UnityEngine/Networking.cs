// Stand-in for Unity's UnityEngine.Networking namespace: the game only imports it (`using UnityEngine.Networking;`)
// and uses none of its types, so the namespace is kept alive by one internal marker type.
namespace UnityEngine.Networking
{
	internal static class NamespaceMarker { }
}
