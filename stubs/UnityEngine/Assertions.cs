// Stand-in for Unity's UnityEngine.Assertions namespace: the game only imports it (`using UnityEngine.Assertions;`)
// and uses none of its types, so the namespace is kept alive by one internal marker type.
namespace UnityEngine.Assertions
{
	internal static class NamespaceMarker { }
}
