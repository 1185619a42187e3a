/*
 * An enemy placed by the map (tag "Enemy"). Its CCEnemyBehavior components move it and read the
 * flags kept here: the viewshed writes playerSpotted and playerInAttackRange, and CCEnemySpine
 * sets isAttacking while the Attack animation runs. Each frame the enemy puts its Animator into
 * the state that CCEnemySpine mirrors onto the skeleton: Attack, Run, Walk or Idle. Hits and
 * flips are passed on to every behaviour. A hit takes lives; at none the enemy dies, the kill is
 * counted when a player dealt it, and its coin bulk drops when coinsOnDeath is set.
 */
using UnityEngine;

public class CCEnemy : CCObject {
	[CCMapProperty(true)] public int lives = 3;
	[CCMapProperty(true)] public bool alwaysAttack = false;
	[CCMapProperty(true)] public bool alwaysRun = false;
	/// <summary>
	/// Set on the prefab, not by the map: the coin mission counts these coins when the map starts,
	/// before the map's properties reach the enemy.
	/// </summary>
	public bool coinsOnDeath = false;

	[HideInInspector]
	public bool playerSpotted;
	[HideInInspector]
	public bool playerInAttackRange;
	[HideInInspector]
	public bool isAttacking;

	public Color flashColor = Color.red;
	public float flashTime = 0.1f;
	public AudioClip[] hurtSFX;
	public AudioClip[] deathSFX;
	public ParticleSystem deathParticle;

	private int startLives;
	private string animatorState;

	public override void CCStart() {
		base.CCStart();
		// Taken after the map properties are in, so a pooled enemy comes back with the map's lives.
		startLives = lives;
	}

	/// <summary>
	/// The behaviours take their properties from the enemy's, so those are no strangers here.
	/// </summary>
	public override bool IgnoreMapPropertyWarnings(string field) {
		foreach (CCEnemyBehavior behavior in GetComponents<CCEnemyBehavior>()) {
			if (behavior.GetType().GetField(field) != null) {
				return true;
			}
		}
		return false;
	}

	public override void OnSpawn() {
		base.OnSpawn();
		if (startLives > 0) {
			lives = startLives;
		}
		playerSpotted = false;
		playerInAttackRange = false;
		isAttacking = false;
	}

	public override void CCUpdate() {
		base.CCUpdate();
		SetAnimatorState(GetAnimatorState());
	}

	string GetAnimatorState() {
		if (alwaysAttack || isAttacking || playerInAttackRange) {
			return "Attack";
		}
		Rigidbody2D body = GetComponent<Rigidbody2D>();
		if (body == null || Mathf.Abs(body.velocity.x) < 0.1f) {
			return "Idle";
		}
		// Runs where the patrol runs: it can run and the player is spotted or running is forced.
		CCEnemyBehaviorPatrol patrol = GetComponent<CCEnemyBehaviorPatrol>();
		if (patrol != null && patrol.canRun && (playerSpotted || alwaysRun)) {
			return "Run";
		}
		return "Walk";
	}

	void SetAnimatorState(string state) {
		// Played only on a change, so CCEnemySpine sees each state entered once.
		if (animator != null && state != animatorState) {
			animatorState = state;
			animator.Play(state);
		}
	}

	public void StartAttacking() {
		isAttacking = true;
	}

	public void EndAttacking() {
		isAttacking = false;
	}

	public override void Hit(Vector2 force, int damage, bool facingRight, GameObject offender = null) {
		// A dead enemy takes no more hits, so its death is counted once.
		if (lives <= 0) {
			return;
		}
		foreach (CCEnemyBehavior behavior in GetComponents<CCEnemyBehavior>()) {
			behavior.Hit(force, damage, facingRight, offender);
		}
		lives -= damage;
		if (lives <= 0) {
			Die(offender);
		} else {
			Play3dAudioRandom(hurtSFX);
			Flash();
			Rigidbody2D body = GetComponent<Rigidbody2D>();
			if (body != null && force != Vector2.zero) {
				body.AddForce(force);
			}
		}
	}

	void Die(GameObject offender) {
		if (offender != null && offender.GetComponent<CCPlayer>() != null) {
			gameManager.statsManager.PlayerKillEnemy();
		}
		if (coinsOnDeath) {
			GetComponent<CCCoinBulk>().Drop();
		}
		Play3dAudioRandom(deathSFX);
		if (deathParticle != null) {
			poolManager.Spawn(deathParticle, transform.position, Quaternion.identity);
		}
		// A pending flash is undone now, so a pooled enemy comes back in its own colour.
		if (IsInvoking("ResetColor")) {
			CancelInvoke("ResetColor");
			ResetColor();
		}
		CCDestroy();
	}

	void Flash() {
		CCEnemySpine spine = GetComponent<CCEnemySpine>();
		if (spine != null) {
			spine.FlashToColor(flashColor);
			CancelInvoke("ResetColor");
			Invoke("ResetColor", flashTime);
		}
	}

	void ResetColor() {
		CCEnemySpine spine = GetComponent<CCEnemySpine>();
		if (spine != null) {
			spine.ResetColor();
		}
	}

	public override void Flip() {
		base.Flip();
		foreach (CCEnemyBehavior behavior in GetComponents<CCEnemyBehavior>()) {
			behavior.Flip();
		}
	}
}
