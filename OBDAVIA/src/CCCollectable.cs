/*
 * A pick-up placed by the map or dropped by an enemy. The first player to touch it collects it: a
 * coin adds GetCoinAmount coins to the stats, a diamond marks the level's diamond as collected
 * (a key is a CCKey). It then plays its sound and goes back to its pool.
 */
using UnityEngine;

public class CCCollectable : CCObject {
	public enum Type {
		Coin,
		Diamond,
		Key
	}

	public Type collectableType = Type.Coin;
	public AudioClip collectSFX;

	private bool collected = false;

	/// <summary>
	/// Every coin is worth the same; the coin mission counts the coins of a level with it.
	/// </summary>
	public static int GetCoinAmount() {
		return 1;
	}

	public override void OnSpawn() {
		base.OnSpawn();
		collected = false;
	}

	public override void OnTriggerEnterPlayer(CCPlayer player) {
		base.OnTriggerEnterPlayer(player);
		// Two players touching it in the same step collect it once.
		if (!collected) {
			collected = true;
			Collect(player);
			Play3dAudio(collectSFX, false);
			CCDestroy();
		}
	}

	public virtual void Collect(CCPlayer player) {
		switch (collectableType) {
		case Type.Coin:
			gameManager.statsManager.PlayerCollectCoin(GetCoinAmount());
			break;
		case Type.Diamond:
			gameManager.statsManager.PlayerCollectDiamond();
			break;
		}
	}
}
