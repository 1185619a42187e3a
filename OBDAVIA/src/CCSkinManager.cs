/*
 * Holds the player skins, in the order the skin carousels show them, and the sprite shown for a
 * locked one. Awake makes the latest one the Instance.
 */
using UnityEngine;

public class CCSkinManager : MonoBehaviour {
	private static CCSkinManager instance;

	public CCSkinData[] _Skins;
	public Sprite _LockedSkin;

	public static CCSkinManager Instance {
		get {
			return instance;
		}
	}

	void Awake() {
		instance = this;
	}
}
