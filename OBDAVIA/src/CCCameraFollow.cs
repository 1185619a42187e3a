/*
 * Moves the game camera after every frame's movement, keeping its own z. A fixed camera (wave and
 * deathmatch maps) stays where it is. On rails it sits on the follow object, which a
 * CCMovableCamera moves along its targets. Otherwise it glides towards the centre of the players
 * in CCGameManager.cameraFollowList, the ones alive, closing the given share of the distance per
 * second.
 */
using System.Collections.Generic;
using UnityEngine;

public class CCCameraFollow : MonoBehaviour {
	public bool fixedPosition = false;
	public bool onRails = false;
	public GameObject follow;
	public float smoothing = 5f;

	void LateUpdate() {
		if (fixedPosition) {
			return;
		}
		if (onRails) {
			if (follow != null) {
				MoveTo(follow.transform.position);
			}
			return;
		}
		Vector3 min = Vector3.zero;
		Vector3 max = Vector3.zero;
		bool found = false;
		List<CCPlayer> players = CCGameManager.GetInstance().cameraFollowList;
		foreach (CCPlayer player in players) {
			if (player != null) {
				Vector3 position = player.transform.position;
				min = found ? Vector3.Min(min, position) : position;
				max = found ? Vector3.Max(max, position) : position;
				found = true;
			}
		}
		if (found) {
			Vector3 centre = (min + max) / 2f;
			MoveTo(transform.position + (centre - transform.position) * Mathf.Clamp01(smoothing * Time.deltaTime));
		}
	}

	void MoveTo(Vector3 position) {
		transform.position = new Vector3(position.x, position.y, transform.position.z);
	}
}
