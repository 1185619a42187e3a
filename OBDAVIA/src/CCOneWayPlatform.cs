/*
 * Makes a platform that bodies can pass through from below but land on from above. On each physics
 * step it first re-enables collisions ignored on the previous step. It then sweeps horizontal
 * linecasts downward from just under the top of the collider, and ignores collisions with all
 * colliders of any hit object that has a Rigidbody2D. The connected list tracks CCObjects
 * currently touching, and PassThrough lets a touching player drop through.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CCOneWayPlatform : CCObject {
	List<Collider2D> passThrough = new List<Collider2D>();
	List<CCObject> connected = new List<CCObject>();

	List<Collider2D> ignore = new List<Collider2D>();
	/// <summary>
	/// Spacing between sweep lines. A value below 0.01 turns the sweep off.
	/// </summary>
	float lineHeight = 0.2f;
	/// <summary>
	/// Each line reaches 0.2 beyond both sides of the collider.
	/// </summary>
	float lineOverflow = 0.2f;
		float offset = 0.4f;
		float sizeBonus = 0.8f;

	/// <summary>
	/// When there is no collider, one is added with the map size and raised by half its height, so
	/// its bottom sits at the transform position.
	/// </summary>
	public override void SetupCompleted () {
		base.SetupCompleted();
		var sizeX = this.tileSize * blockSize.x;
		var sizeY = this.tileSize * blockSize.y;

		if (boxCollider == null) {
			boxCollider = this.gameObject.AddComponent<BoxCollider2D>();
			boxCollider.size = new Vector2(sizeX, sizeY);
			boxCollider.offset = boxCollider.offset + new Vector2(0, sizeY / 2);
		}
		
	}

	public override void CCStart () {
		base.CCStart();
		destroyOnLeaveCamera = false;
	}

	public override void CCFixedUpdate() {
		base.CCFixedUpdate();

		if(lineHeight < 0.01f) {
			return;
		}

		Vector2 pos = boxCollider.transform.position;
		pos += boxCollider.offset;
		Vector2 size = boxCollider.bounds.size;

		float upY = pos.y + size.y / 2f - offset;
		
		float x0 = (pos.x  - size.x / 2f) - lineOverflow;
		float x1 = (pos.x + size.x / 2f) + lineOverflow;

		// Previous ignores are restored before recasting, so a body that has left the sweep area
		// collides again.
		ignore.ForEach(collider => {
			Physics2D.IgnoreCollision(collider, boxCollider, false);
		});
		ignore.Clear();

		// For example, a collider 1 high gives height 1.8. Lines then run every 0.2 from 0.4 below
		// the top down past the bottom, so rising bodies are ignored before they touch.
		var height = size.y + sizeBonus;
		for (int i = 0; i <= height/lineHeight; i++) {
			float yn = upY;
			yn -= (lineHeight * i);
			Hit(x0, x1, yn);
		}
	}

	public void Hit(float x0, float x1, float y) {
		RaycastHit2D[] hitArray = DrawLineCast(new Vector2(x0, y), new Vector2(x1, y));

		if(hitArray.Length > 0) {
			for (int i = 0; i < hitArray.Length; i++) {
				RaycastHit2D hit = hitArray[i];
				// The same collider can be added once per line it crosses. The list is cleared
				// every step.
				if(hit.collider.GetComponent<Rigidbody2D>() != null) {
					foreach(var collider in hit.collider.gameObject.GetComponents<Collider2D>()) {
						ignore.Add(collider);
						Physics2D.IgnoreCollision(collider, boxCollider, true);
					}
				}
			}
		}
	}

	public RaycastHit2D[] DrawLineCast(Vector2 start, Vector2 end) {
		Debug.DrawLine(start, end, Color.green);
		return Physics2D.LinecastAll(start, end);
	}

	/// <summary>
	/// Works only for a player currently in connected. ResetPassThrough runs after 0.25 seconds.
	/// </summary>
	public void PassThrough(CCPlayer player) {
		if(connected.Contains(player)) {
			foreach(var collider in player.GetComponents<Collider2D>()) {

			Physics2D.IgnoreCollision(collider, boxCollider, true);
				if(!passThrough.Contains(collider)) {
					passThrough.Add(collider);
				}
			}

			Invoke("ResetPassThrough", 0.25f);
		}
	}

	public void ResetPassThrough() {
		passThrough.ForEach(collider => {
			Physics2D.IgnoreCollision(collider, boxCollider, false);
		});

	}

	/// <summary>
	/// Ground-layer collisions go to the ground hook, so ground objects never enter connected.
	/// </summary>
	public override void OnCollisionEnterCCObject (CCObject obj, Collision2D coll) {
		base.OnCollisionEnterCCObject(obj, coll);
		if (!connected.Contains(obj)) {
			connected.Add(obj);
		}
	}

	public override void OnCollisionExitCCObject (CCObject obj, Collision2D coll) {
		base.OnCollisionExitCCObject(obj, coll);
		if (connected.Contains(obj)) {
			connected.Remove(obj);
		}
	}


}
