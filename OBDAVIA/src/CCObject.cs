/*
 * Base class for objects placed from map data. Setup stores the position, size, raw properties and
 * tile size, and has to run before Unity's Start; otherwise properties is null and no map values
 * get injected. CCStart then fetches the components and calls Reflect. Reflect copies the
 * properties into fields and calls SetupCompleted, which resolves named targets, applies scale and
 * applies the initial flip. Trigger runs TriggerImpl and then cascades to each resolved target,
 * immediately or after a per-target delay. Unity collision and trigger callbacks are routed by
 * layer and tag into empty virtual hooks, and CCDestroy returns the object to the pool manager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CCObject : CCReflection, CCPoolObject {
	/// <summary>
	/// Filled in SetupMoveTargetObject from the moveTarget name. It stays null when the name is
	/// empty or no active scene object has that name.
	/// </summary>
	[CCMapProperty(true)]
	[HideInInspector]
	public CCObject moveTargetObject;
	[CCMapProperty(true)]
	[HideInInspector]
	public string moveTarget;
	[CCMapProperty(true)]
	[HideInInspector]
	public bool deactivated;
	[HideInInspector]
	[CCMapProperty(true)]
	public bool triggerOnDeath;

	/// <summary>
	/// Keyed by the suffix after "target" in a map property name, or "Default" for a bare "target".
	/// The value is the scene object name to look up. CCReflection.InjectTarget fills it.
	/// </summary>
	[CCMapProperty(true)]
	public Dictionary<string, string> targets = new Dictionary<string, string>();
	/// <summary>
	/// Delay in milliseconds per target key, taken from properties named like target...Delay. A key
	/// present here makes Trigger start that target through a coroutine instead of calling it
	/// directly.
	/// </summary>
	[CCMapProperty(true)]
	public Dictionary<string, int> targetDelays = new Dictionary<string, int>();
	/// <summary>
	/// Built once in SetupTargetObjects from the targets entries. A key whose object name was not
	/// found is left out entirely.
	/// </summary>
	public Dictionary<string, CCObject> targetObjects = new Dictionary<string, CCObject>();
	[CCMapProperty(true)]
	[HideInInspector]
	public float resize = 1.0f;
	[CCMapProperty(true)]
	[HideInInspector]
	public bool facingRight = true;
	/// <summary>
	/// CCStart sets this back to true at its end. Subclasses that must survive outside the map
	/// bounds clear it after calling base.CCStart.
	/// </summary>
	[HideInInspector]
	public bool destroyOnLeaveCamera = true;
	[HideInInspector]
	public float tileSize;
	[HideInInspector]
	public Hashtable properties;
	[HideInInspector]
	public Vector2 position;
	[HideInInspector]
	public Vector2 size;
	/// <summary>
	/// Size measured in tiles. For example, size (64,32) with tileSize 32 gives (2,1).
	/// </summary>
	[HideInInspector]
	public Vector2 blockSize;
	[HideInInspector]
	public bool ready = false;
	[HideInInspector]
	public string type;
	[HideInInspector]
	public Animator animator;
	[HideInInspector]
	public SpriteRenderer spriteRenderer;
	[HideInInspector]
	public BoxCollider2D boxCollider;


	public virtual void OnSpawn() {
	}

	public virtual void OnDespawn() {
	}

	public CCPoolManager poolManager {
		get {
			return gameManager.poolManager;
		}
	}

	/// <summary>
	/// Components are fetched before Reflect because Reflect calls SetupCompleted, and overrides of
	/// it use boxCollider.
	/// </summary>
	public override void CCStart() {
		base.CCStart();
		spriteRenderer = GetComponent<SpriteRenderer>();
		animator = GetComponent<Animator>();
		boxCollider = GetComponent<BoxCollider2D>();
		if (animator != null) {
			animator.logWarnings = false;
		}

		this.Reflect(properties);

		// deactivated can be set by a map property, so it is only checked after Reflect has run.
		if (deactivated) {
			gameObject.SetActive(false);
		}
		destroyOnLeaveCamera = true;
	}

	public void Setup(CCMapObject mapObject) {
		Setup(new Vector2(mapObject.x, mapObject.y), new Vector2(mapObject.width, mapObject.height), mapObject.properties, mapObject.map.tileWidth, mapObject.type);
	}

	/// <summary>
	/// position is both the initial transform position and the point a crumbling platform returns
	/// to. A tileSize of zero makes blockSize infinite or NaN.
	/// </summary>
	public void Setup(Vector2 position, Vector2 size, Hashtable properties, float tileSize, string type = "") {
		this.tileSize = tileSize;
		this.properties = properties;
		this.position = position;
		this.size = size;
		this.transform.position = this.position;
		this.blockSize = new Vector2(size.x / tileSize, size.y / tileSize);
		this.type = type;
	}

	/// <summary>
	/// Enables or disables every other Behaviour on this object and sets the active state of each
	/// direct child. This component itself keeps running.
	/// </summary>
	public void CCActivate(bool enabled) {
		foreach(Behaviour behaviour in GetComponents<Behaviour>()) {
			if (behaviour != this) {
				behaviour.enabled = enabled;
			}
		}

		foreach(Transform child in transform) {
			child.gameObject.SetActive(enabled);
		}
	}

	/// <summary>
	/// Targets are looked up with GameObject.Find, which sees only active objects, so referenced
	/// objects must already be active in the scene. A resize of 2 doubles the current local scale
	/// once.
	/// </summary>
	public override void SetupCompleted() {
		base.SetupCompleted();
		SetupMoveTargetObject();
		SetupTargetObjects();

		if (resize != 1.0f) {
			this.transform.localScale *= resize;
		}

		if (!facingRight) {
			DoFlip();
		}
	}

	void SetupMoveTargetObject() {
		if (moveTarget != null && moveTarget != String.Empty) {
			if (GameObject.Find(this.moveTarget) != null) {
				moveTargetObject = GameObject.Find(this.moveTarget).GetComponent<CCObject>();
			} else {
				Debug.Log("!WARNING cannot find target: " + moveTarget);
			}
		}
	}

	void SetupTargetObjects() {
		if (targets != null) {
			foreach(string key in targets.Keys) {
				if (targets[key] != null && targets[key] != String.Empty) {
					if (GameObject.Find(targets[key]) != null) {
						// GetComponent can return null when the named object carries no CCObject.
						targetObjects.Add(key, GameObject.Find(targets[key]).GetComponent<CCObject>());
					} else {
						Debug.Log("!WARNING cannot find target: " + key + " " + targets[key]);
					}
				}
			}
		}
	}

	public virtual void Ready() {
		ready = true;
	}

	/// <summary>
	/// Targets without a delay are triggered at once and recursively, so each target runs its own
	/// TriggerImpl and then its own targets.
	/// </summary>
	public virtual void Trigger() {
		TriggerImpl();
		if (targetObjects != null) {
			foreach(string key in targetObjects.Keys) {
				if (targetDelays.ContainsKey(key)) {
					StartCoroutine(WaitThenTrigger(key));
				} else {
					targetObjects[key].Trigger();
				}
			}
		}
	}

	/// <summary>
	/// For example, a delay of 1500 gives 1.5 seconds. The coroutine runs on this object, so it
	/// stops if this object is deactivated first.
	/// </summary>
	private IEnumerator WaitThenTrigger(string key) {
		var seconds = targetDelays[key] / 1000f;
		yield return new WaitForSeconds(seconds);
		targetObjects[key].Trigger();
	}
	

	public virtual void TriggerImpl() {
	}

	/// <summary>
	/// Only flips the flag. It does not call SetActive or CCActivate.
	/// </summary>
	public virtual void ToggleActivated() {
		deactivated = !deactivated;
	}

	/// <summary>
	/// Forwards with zero force. The four-argument overload is empty here, so subclasses override
	/// that one.
	/// </summary>
	public virtual void Hit(int damage, bool facingRight, GameObject offender = null) {
		Hit(Vector2.zero, damage, facingRight, offender);
	}

	public virtual void Hit(Vector2 force, int damage, bool facingRight, GameObject offender = null) {
	}


	public virtual void Flip() {
		DoFlip();
	}

	/// <summary>
	/// Keeps the z rotation and toggles yaw between 0 and 180. IsFacingRight reads the yaw back, so
	/// any yaw other than exactly 0 counts as facing left.
	/// </summary>
	protected void DoFlip() {
		if(IsFacingRight()) {
			this.transform.rotation = Quaternion.Euler(0f, 180f, this.transform.rotation.eulerAngles.z);
		} else {
			this.transform.rotation = Quaternion.Euler(0f, 0f, this.transform.rotation.eulerAngles.z);
		}
	}

	public virtual bool IsFacingRight() {
		return this.transform.rotation.eulerAngles.y == 0f;
	}

	/// <summary>
	/// Moves the transform back by the collider width plus twice the distance of its x offset from
	/// half the width, rotated by the current rotation. For example, size.x 1 with offset.x 0.5
	/// shifts by 1.
	/// </summary>
	void FlipColliderOffset() {
		if (boxCollider != null) {
			Vector3 newPos = new Vector3(boxCollider.size.x, 0f, 0f);

			Vector2 offset = new Vector2();
			offset.x = ((boxCollider.offset.x) - (boxCollider.size.x / 2f)) * 2f;
			newPos.x += offset.x;

			transform.position -= transform.rotation * newPos;
		}
	}
	
	/// <summary>
	/// The Rigidbody2D is made kinematic so physics freezes during pause, unless the object carries
	/// CCIgnorePauseKinematic.
	/// </summary>
	public override void OnPause() {
		if (animator != null) {
			animator.enabled = false;
		}
		if (GetComponent<Rigidbody2D>() != null && GetComponent<CCIgnorePauseKinematic>() == null) {
			GetComponent<Rigidbody2D>().isKinematic = true;
		}
	}

	public override void OnResume() {
		if (animator != null) {
			animator.enabled = true;
		}
		if (GetComponent<Rigidbody2D>() != null && GetComponent<CCIgnorePauseKinematic>() == null) {
			GetComponent<Rigidbody2D>().isKinematic = false;
		}
		// Sets the global time scale back to 1 on every resuming object.
		Time.timeScale = 1f;
	}

	public void CCDestroy(float delay) {
		StartCoroutine(WaitThenCCDestroy(delay));
	}

	/// <summary>
	/// When triggerOnDeath is set, targets fire first, then the OnCCDestroy hook runs, and only
	/// then the object goes back to the pool.
	/// </summary>
	public void CCDestroy() {
	
		if (triggerOnDeath) {
			Trigger();
		}

		OnCCDestroy();
		//destroy
		gameManager.poolManager.Despawn(this);
	}

	private IEnumerator WaitThenCCDestroy(float seconds) {
		yield return new WaitForSeconds(seconds);
		CCDestroy();
	}

	public void Play3dAudioRandom(AudioClip[] clips) {
		// An empty array plays nothing. The integer Random.Range excludes its upper bound, so the
		// index runs from 0 to Length−1.
		if (clips.Length > 0) {
			int index = UnityEngine.Random.Range(0, clips.Length);
			Play3dAudio(clips[index]);
		}
	}

	public CCAudioSource Play3dAudio(AudioClip audioClip, bool twoDSound = false) {
		return Play3dAudioWithCallback(audioClip, null, twoDSound);
	}

	public void Play3dAudio(AudioClip audio, float seconds, bool twoDSound = false) {
		StartCoroutine(WaitThenPlayAudio(audio, seconds, twoDSound));
	}

	/// <summary>
	/// A null clip spawns nothing and returns null. The sound spawns at the current position.
	/// </summary>
	public CCAudioSource Play3dAudioWithCallback(AudioClip audioClip, Action action, bool twoDSound = false) {
		if (audioClip != null) {
			if (action != null) {
				return gameManager.poolManager.Spawn(audioClip, this.transform.position, action, twoDSound);
			} else {
				return gameManager.poolManager.Spawn(audioClip, this.transform.position, twoDSound);
			}
		}
		return null;
	}

	/// <summary>
	/// The position is taken when the delay ends, not when the call was made.
	/// </summary>
	private IEnumerator WaitThenPlayAudio(AudioClip audio, float seconds, bool twoDSound) {
		yield return new WaitForSeconds(seconds);
		this.Play3dAudio(audio, twoDSound);
	}

	public virtual void OnCCDestroy() {
	}
	
	//collision exit
	void OnCollisionExit2D(Collision2D coll) {
		// Unlike enter and stay, exit has no Ground layer check. The CCObject hook can receive
		// null when the other object has no CCObject.
		var CCObject = coll.gameObject.GetComponent<CCObject>();
		OnCollisionExitCCObject(CCObject, coll);

		string tagName = coll.collider.tag;
		if (tagName == "Player") {
			var player = coll.gameObject.GetComponent<CCPlayer>();
			OnCollisionExitPlayer(player, coll);
		}
	}


	void OnCollisionEnter2D(Collision2D coll) {
		var CCObject = coll.gameObject.GetComponent<CCObject>();
		// Ground-layer colliders go to the ground hook instead of the CCObject hook. The Player
		// and Enemy tag dispatch runs in either case.
		if (coll.collider.gameObject.layer == LayerMask.NameToLayer("Ground")) {
			OnCollisionEnterGround(coll);
		} else {
			OnCollisionEnterCCObject(CCObject, coll);
		}

		string tagName = coll.collider.tag;
		if (tagName == "Player") {
			var player = coll.gameObject.GetComponent<CCPlayer>();
			OnCollisionEnterPlayer(player, coll);
		} else if (tagName == "Enemy") {
			var enemy = coll.gameObject.GetComponent<CCEnemy>();
			OnCollisionEnterEnemy(enemy, coll);
		}
	}
		
	public virtual void OnCollisionEnterPlayer(CCPlayer player, Collision2D coll) {
	}

	public virtual void OnCollisionExitPlayer(CCPlayer player, Collision2D coll) {
	}

	public virtual void OnCollisionEnterEnemy(CCEnemy enemy, Collision2D coll) {
	}

	public virtual void OnCollisionEnterCCObject(CCObject obj, Collision2D coll) {
	}

	public virtual void OnCollisionExitCCObject(CCObject obj, Collision2D coll) {
	}

	public virtual void OnCollisionEnterGround(Collision2D coll) {
		
	}
		
	//collision stay

	protected void OnCollisionStay2D(Collision2D coll) {
		// Same routing as enter, once per physics step while contact lasts.
		var CCObject = coll.gameObject.GetComponent<CCObject>();
		if (coll.collider.gameObject.layer == LayerMask.NameToLayer("Ground")) {
			OnCollisionStayGround(coll);
		} else {
			OnCollisionStayCCObject(CCObject, coll);
		}

		string tagName = coll.collider.tag;
		if (tagName == "Player") {
			var player = coll.gameObject.GetComponent<CCPlayer>();
			OnCollisionStayPlayer(player, coll);
		} else if (tagName == "Enemy") {
			var enemy = coll.gameObject.GetComponent<CCEnemy>();
			OnCollisionStayEnemy(enemy, coll);
		}
	}

	public virtual void OnCollisionStayGround(Collision2D coll) {
	}

	public virtual void OnCollisionStayEnemy(CCEnemy enemy, Collision2D coll) {
	}

	public virtual void OnCollisionStayPlayer(CCPlayer player, Collision2D coll) {
	}

	public virtual void OnCollisionStayCCObject(CCObject obj, Collision2D coll) {
	}
	
	//trigger stay

	protected void OnTriggerStay2D(Collider2D other) {
		// Unlike the collision routing, a Ground-layer collider skips the tag dispatch entirely.
		if (other.gameObject.layer == LayerMask.NameToLayer("Ground")) {
			OnTriggerStayGround(other);
		} else {
			var CCObject = other.GetComponent<CCObject>();
			OnTriggerStayCCObject(CCObject, other);

			string tagName = other.tag;
			if (tagName == "Player") {
				var player = other.GetComponent<CCPlayer>();
				OnTriggerStayPlayer(player);
			} else if (tagName == "Enemy") {
				var enemy = other.GetComponent<CCEnemy>();
				OnTriggerStayEnemy(enemy);
			}
		}
	}

	public virtual void OnTriggerStayGround(Collider2D other) {
	}

	public virtual void OnTriggerStayCCObject(CCObject obj, Collider2D other) {
	}

	public virtual void OnTriggerStayPlayer(CCPlayer player) {
	}

	public virtual void OnTriggerStayEnemy(CCEnemy enemy) {
	}
	
	
	/// <summary>
	/// Same routing as trigger stay, plus a Bullet tag case.
	/// </summary>
	protected void OnTriggerEnter2D(Collider2D other) {
		if (other.gameObject.layer == LayerMask.NameToLayer("Ground")) {
			OnTriggerEnterGround(other);
		} else {
			var CCObject = other.GetComponent<CCObject>();
			OnTriggerEnterCCObject(CCObject, other);
		
			string tagName = other.tag;
			if (tagName == "Player") {
				var player = other.GetComponent<CCPlayer>();
				OnTriggerEnterPlayer(player);
			} else if (tagName == "Enemy") {
				var enemy = other.GetComponent<CCEnemy>();
				OnTriggerEnterEnemy(enemy);
			} else if (tagName == "Bullet") {
				var bullet = other.GetComponent<CCBullet>();
				OnTriggerEnterBullet(bullet);
			}
		}
	}

	public virtual void OnTriggerEnterGround(Collider2D other) {
	}

	protected void OnTriggerExit2D(Collider2D other) {
		var CCObject = other.GetComponent<CCObject>();
		OnTriggerExitCCObject(CCObject);
		
		string tagName = other.tag;
		if (tagName == "Player") {
			var player = other.GetComponent<CCPlayer>();
			OnTriggerExitPlayer(player);
		}
	}

	public virtual void OnTriggerExitCCObject(CCObject obj) {
	}

	public virtual void OnTriggerExitPlayer(CCPlayer obj) {
	}

	public virtual void OnTriggerEnterPlayer(CCPlayer player) {
	}

	public virtual void OnTriggerEnterEnemy(CCEnemy enemy) {
	}

	public virtual void OnTriggerEnterBullet(CCBullet bullet) {
	}

	public virtual void OnTriggerEnterCCObject(CCObject obj, Collider2D other) {
	}

	/// <summary>
	/// Runs only while unpaused or with ignorePause. The map spans x from 0 to its width and y from
	/// 0 down to minus its height. For example, with width 100 and height 20, an object at (50,−25)
	/// is despawned.
	/// </summary>
	public override void CCFixedUpdate() {
		base.CCFixedUpdate();
		if (destroyOnLeaveCamera) {
			if (this.transform.position.y > 0 || transform.position.x < 0 || transform.position.x > CCGameManager.GetInstance().tilemap.map.width || transform.position.y < -CCGameManager.GetInstance().tilemap.map.height) {
				CCDestroy();
			}
		}
	}

	/// <summary>
	/// Explicit interface implementation that exposes Unity's gameObject to the pool.
	/// </summary>
	GameObject CCPoolObject.gameObject {
		get {
			return gameObject;
		}
	}
}
