// Stand-in for the GalraDor.CocoroboLibrary namespace: the game imports it (CCWorldMapPlayer) but uses
// none of its types, so the namespace is kept alive by one internal marker type.
namespace GalraDor.CocoroboLibrary
{
	internal static class NamespaceMarker { }
}
