/*
 * Holds the multiplayer skin and finish tab managers for other scripts.
 */
using UnityEngine;

public class CCMultiplayerGuiManager : MonoBehaviour {

	public CCInfoTabManager multiplayerSkinInfoTabManager;
	public CCInfoTabManager multiplayerFinishInfoTabManager;
}
