/*
 * A key of one episode. The player who collects it hands it to the team's keys in the game
 * manager, which the HUD's item grid shows and a locked switch of the same type consumes.
 */
using UnityEngine;

public class CCKey : CCCollectable {
	public enum KeyType {
		Stoneage,
		Pirates,
		Future
	}

	public KeyType keyType;

	public CCKey() {
		// Never counted as a coin.
		collectableType = Type.Key;
	}

	public override void Collect(CCPlayer player) {
		gameManager.PlayerCollectKey(keyType);
	}
}
