/*
 * Hurts any touching object that has a CCPlayer, through collision or trigger contact, both on
 * entry and on every physics step the contact lasts.
 */
using UnityEngine;

public class CCDamagePlayer : MonoBehaviour {
	public Vector2 force;	// force to apply to player (to be multiplied by this object's rotation)
	public int damage = 3;	// how much the player should lose when damaged
		
	void OnCollisionStay2D(Collision2D other) {
		DamagePlayer (other.gameObject);
	}

	void OnTriggerStay2D(Collider2D other) {
		DamagePlayer (other.gameObject);
	}
	
	void OnCollisionEnter2D(Collision2D other) {
		DamagePlayer (other.gameObject);
	}
	
	void OnTriggerEnter2D(Collider2D other) {
		DamagePlayer (other.gameObject);
	}

	void DamagePlayer(GameObject go) {
		CCPlayer p = go.GetComponent<CCPlayer>();

		if (p != null && damage > 0) {
			// Rotating force by this object's rotation makes the push follow its orientation, so a
			// 90-degree turn sends (1,0) as (0,1).
			p.Hit (damage, (Vector2)(this.transform.rotation * force));
		}
	}
}
