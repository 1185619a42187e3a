/*
 * A pooled projectile (tag "Bullet") spawned by weapons, shooting traps and the pterodactyl boss.
 * It hits the first solid CCObject it meets with its damage, its facing and its shooter (so the
 * shooter is credited with a kill), and is despawned with that hit, on hitting the ground, or
 * once it is farther than range from where it was spawned. An oblivious bullet (one stuck in the
 * ground) hits nothing. Trigger zones, such as switches, are passed through; they handle bullets
 * themselves.
 */
using UnityEngine;

public class CCBullet : CCObject {
	public int damage = 1;

	[HideInInspector]
	public float range = 100f;
	[HideInInspector]
	public GameObject shooter;
	[HideInInspector]
	public bool oblivious = false;

	private Vector2 startPosition;

	public override void OnSpawn() {
		base.OnSpawn();
		// The pool has already placed the bullet; the spawner sets range and shooter afterwards.
		startPosition = transform.position;
		shooter = null;
		oblivious = false;
		Rigidbody2D body = GetComponent<Rigidbody2D>();
		if (body != null) {
			body.isKinematic = false;
			body.velocity = Vector2.zero;
		}
	}

	public override void CCFixedUpdate() {
		base.CCFixedUpdate();
		if (gameObject.activeSelf && ((Vector2) transform.position - startPosition).magnitude > range) {
			CCDestroy();
		}
	}

	public override void OnCollisionEnterCCObject(CCObject obj, Collision2D coll) {
		base.OnCollisionEnterCCObject(obj, coll);
		HitObject(obj);
	}

	public override void OnCollisionEnterGround(Collision2D coll) {
		base.OnCollisionEnterGround(coll);
		if (!oblivious && gameObject.activeSelf) {
			CCDestroy();
		}
	}

	public override void OnTriggerEnterCCObject(CCObject obj, Collider2D other) {
		base.OnTriggerEnterCCObject(obj, other);
		if (!other.isTrigger) {
			HitObject(obj);
		}
	}

	void HitObject(CCObject obj) {
		if (oblivious || !gameObject.activeSelf) {
			return;
		}
		if (obj != null) {
			obj.Hit(damage, IsFacingRight(), shooter);
		}
		CCDestroy();
	}
}
