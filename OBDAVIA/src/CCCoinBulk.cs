/*
 * The coins an enemy carries (put beside its CCEnemy): when the enemy dies with coinsOnDeath,
 * Drop spawns GetCoinCount coins from the pool at its position and throws them up and apart.
 */
using UnityEngine;

public class CCCoinBulk : MonoBehaviour {
	public CCCollectable coinPrefab;
	public Vector2 dropForce = new Vector2(150f, 400f);

	/// <summary>
	/// Every bulk holds the same number of coins; the coin mission counts an enemy's coins with it.
	/// </summary>
	public static int GetCoinCount() {
		return 5;
	}

	public void Drop() {
		CCPoolManager poolManager = CCGameManager.GetInstance().poolManager;
		for (int i = 0; i < GetCoinCount(); i++) {
			CCPoolObject coin = poolManager.Spawn(coinPrefab, transform.position, Quaternion.identity);
			Rigidbody2D body = coin.gameObject.GetComponent<Rigidbody2D>();
			if (body != null) {
				body.AddForce(new Vector2(Random.Range(-dropForce.x, dropForce.x), dropForce.y));
			}
		}
	}
}
