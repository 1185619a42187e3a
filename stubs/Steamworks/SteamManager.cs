// Stand-in for Steamworks.NET's SteamManager: Steam is not running here, so it reports an uninitialised client.
using UnityEngine;

public class SteamManager : MonoBehaviour
{
	public static bool Initialized
	{
		get { return false; }
	}
}
