/*
 * The level's goal, placed by the map at its far end. The first player to enter its trigger zone
 * finishes the level through the game manager, once.
 */
using UnityEngine;

public class CCFinish : CCObject {
	private bool finished = false;

	public override void OnTriggerEnterPlayer(CCPlayer player) {
		base.OnTriggerEnterPlayer(player);
		// Two players entering in the same step finish the level once.
		if (!finished) {
			finished = true;
			gameManager.Finish();
		}
	}
}
