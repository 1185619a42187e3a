/*
 * One player skin: its Spine skin name, its sprites, and the diamonds it needs. It stays locked
 * while fewer diamonds than that have been collected over all levels.
 */
using System;
using UnityEngine;

[Serializable]
public class CCSkinData {
	public string _Name;
	public Sprite _Sprite;
	public Sprite _HudAvatar;
	public int _Diamonds;

	public bool _Locked {
		get {
			return CCLevelManagerData.GetCollectedDiamondCount() < _Diamonds;
		}
	}
}
