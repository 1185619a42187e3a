/*
 * Drives a weapon that lies in the level as a pickup and, once collected, is parented to its
 * holder and fires bullets spawned through poolManager. Shoot rate-limits by interval and
 * schedules a burst of SpawnBullet calls. Each bullet gets a layer by owner, the weapon's facing,
 * range and shooter, and a force rotated by the weapon's transform. Vertical speed is spread
 * either randomly or evenly across a burst through burstSpreadStack. OnSpawn and Drop re-enable
 * the collider that Collected disables, and OnSpawn also re-enables the mesh renderer.
 */
using UnityEngine;
using Spine.Unity;
using System.Collections.Generic;

public class CCWeapon : CCObject {
	[CCMapProperty(true)] public float range = 5;
	[CCMapProperty(true)] public float interval = 1f;
    [CCMapProperty(true)] public float spreading = 0.0f;
    [CCMapProperty(true)] public Vector2 speed;
	[CCMapProperty(true)] public int bulletBurst = 1;
	[CCMapProperty(true)] public float timeBetweenBulletsBurst = 0.1f;
	[CCMapProperty(true)] public float casingSFXdelay = 0.35f;
	[CCMapProperty(true)] public bool randomSpread = false;

	public Vector2 recoil = new Vector2 (0f, 0f); 
	public string spineName;
	public string spineShootAnimationName;
	public string spineItemBoxName;
	public string spineItemBoxSkin;

	[HideInInspector]
	public GameObject shooter;
	public CCObject bulletPrefab;

	private float timer = 0;

	public AudioClip pickUpSFX;
	public AudioClip[] shootSFX;
	public AudioClip[] casingSFX;

	public Transform bulletSpawnPoint;

	private Stack<float> burstSpreadStack = new Stack<float>();

	SkeletonAnimation skeletonAnimation {
		get {return GetComponent <SkeletonAnimation>();}
	}

	MeshRenderer meshRenderer {
		get {return GetComponent<MeshRenderer>();}
	}

	public override void OnSpawn () {
		base.OnSpawn();
		if (GetComponent<BoxCollider2D>()) {
			GetComponent<BoxCollider2D>().enabled = true;
		}		
		if (meshRenderer) {
			meshRenderer.enabled = true;
		}
	}

	public override void CCStart () {
		base.CCStart ();
		destroyOnLeaveCamera = false;
		// Shows the item-box attachment in the "guns" slot, with its skin, while the weapon lies
		// in the level.
		if (skeletonAnimation != null && this.spineItemBoxName != string.Empty) {
			skeletonAnimation.skeleton.SetAttachment ("guns", spineItemBoxName);
			skeletonAnimation.skeleton.SetSkin (spineItemBoxSkin);
		}
	}

	public void Drop () {
		this.gameObject.layer = LayerMask.NameToLayer ("NotCollectable");
		this.gameObject.transform.parent = null;
		GetComponent<BoxCollider2D> ().enabled = true;

		MakeCollectable ();
	}

	public void MakeCollectable() {
		this.gameObject.layer = LayerMask.NameToLayer ("Gun");
	}

	public void Collected (Transform parent, bool playSound = true, GameObject shooter = null) {
		this.shooter = shooter;
		// Passing false keeps the local transform, which is then reset to the parent's origin at
		// unit scale.
		this.gameObject.transform.SetParent (parent, false);
		this.gameObject.transform.localPosition = Vector2.zero;
		this.gameObject.transform.localScale = new Vector2 (1f, 1f);
		if (GetComponent<BoxCollider2D>()) {
			GetComponent<BoxCollider2D>().enabled = false;
		}
		if (meshRenderer) {
			meshRenderer.enabled = false;
		}
		if (pickUpSFX != null && playSound) {
			Play3dAudio (pickUpSFX, false);
		}
	}

	public void Shoot () {
		if (this.CanShoot ()) {
			// With interval 1, bulletBurst 3 and timeBetweenBulletsBurst 0.1, bullets fire at 0,
			// 0.1 and 0.2 s, and the next Shoot succeeds only more than 1 s later.
			this.timer = Time.time;
			this.PlayShootSFX ();
			for (int i = 0; i < bulletBurst; i++) {
				Invoke ("SpawnBullet", timeBetweenBulletsBurst * i);
			}
		}
	}

	public bool CanShoot () {
		// Because timer starts at 0, no shot is allowed until Time.time passes interval.
		return Time.time - timer > interval;
	}

	public void PlayShootSFX () {
		if (shootSFX.Length > 0) {
			AudioClip clip = shootSFX [0];
			Play3dAudio (clip, false);
		}
		PlayCasingSFX ();
	}

	public void PlayCasingSFX () {
		if (casingSFX.Length > 0) {
			AudioClip clip = casingSFX [Random.Range (0, casingSFX.Length)];
			Play3dAudio (clip, false);
		}
	}

	public override void OnTriggerEnterPlayer (CCPlayer player) {
		base.OnTriggerEnterPlayer (player);
		// A weapon is picked up only when the player's current weapon has a different GameObject
		// name.
		if (player.weapon.gameObject.name != gameObject.name) {
			player.CollectWeapon (this, true);
		}
	}

	public void SpawnBullet () {
		CCObject bulletObject = poolManager.Spawn (bulletPrefab, bulletSpawnPoint.position, transform.rotation) as CCObject;

		if (this.gameObject.GetComponentInParent<CCPlayer> () != null) {
			bulletObject.gameObject.layer = LayerMask.NameToLayer("PlayerBullet");
		} else {
			bulletObject.gameObject.layer = LayerMask.NameToLayer("EnemyBullet");
		}

		if (bulletObject.IsFacingRight () != IsFacingRight ()) {
			if (bulletObject.GetComponent<CCBullet> () != null) {
				bulletObject.Flip ();
			} else {
				bulletObject.Flip ();
			}
		}
		CCBullet ccBullet = ( bulletObject as CCBullet );
		if (ccBullet) {
			ccBullet.range = this.range;
			ccBullet.shooter = this.shooter;
		}
		bulletObject.GetComponent<Rigidbody2D> ().AddForce (GetBulletForce ());

		// The bullet ignores both the shooter's box and circle colliders, so it cannot hit whoever
		// fired it.
		if (shooter != null) {
			Physics2D.IgnoreCollision (bulletObject.GetComponent<Rigidbody2D> ().GetComponent<Collider2D>(), shooter.GetComponent<Rigidbody2D>().GetComponent<BoxCollider2D>());
			Physics2D.IgnoreCollision (bulletObject.GetComponent<Rigidbody2D> ().GetComponent<Collider2D>(), shooter.GetComponent<Rigidbody2D>().GetComponent<CircleCollider2D>());
		}
	}

	private Vector2 GetBulletForce () {
		return transform.rotation * new Vector2 (this.speed.x, this.GetSpreadedSpeedY ());
	}

	private float GetSpreadedSpeedY () {
		if (randomSpread || bulletBurst < 2) {
			return this.speed.y + Random.Range (-this.spreading, this.spreading);
		} else {
			// The stack is refilled once per burst with evenly spaced values and popped in
			// reverse; speed.y 2, spreading 1 and bulletBurst 3 push 1.5, 2.0, 2.5 and pop 2.5,
			// 2.0, 1.5.
			if (burstSpreadStack.Count == 0) {
				for (int j = 0; j < bulletBurst; j ++) {
					float spreadSpeedY = this.speed.y - (spreading / 2) + j * ( spreading / (bulletBurst - 1));
					burstSpreadStack.Push (spreadSpeedY);
				}
			}
			return burstSpreadStack.Pop ();
		}
	}

	public override void OnCCDestroy () {
		// Dropping first detaches the weapon and makes it collectable before the base destroy
		// handling runs.
		Drop ();
		base.OnCCDestroy ();
	}
}
