/*
 * A platform that crumbles when a player or enemy lands on it. It steps through sprite states
 * every interval seconds, then falls as a Rigidbody2D, and is restored after spawnDelay.
 */
using UnityEngine;

public class CCPlatform : CCObject {
	[CCMapProperty(true)]
	public float interval = 1;

	[CCMapProperty(true)]
	public float spawnDelay = 2;

	int currentState = 0;

	public Sprite[] states;
	public AudioClip[] statesSFX;
	public GameObject graphicsObject;



	public override void CCStart() {
		base.CCStart();
		destroyOnLeaveCamera = false;
	}

	/// <summary>
	/// Back on the Ground layer without a rigidbody, it is solid again and collisions treat it as
	/// ground.
	/// </summary>
	void ResetPlatform() {
		transform.position = position;
		transform.rotation = Quaternion.identity;
		currentState = 0;
		graphicsObject.GetComponent<SpriteRenderer>().sprite = states[currentState];
		gameObject.layer =  LayerMask.NameToLayer("Ground");
		Destroy(gameObject.GetComponent<Rigidbody2D>());
		CancelInvoke("Crumb");
	}

	/// <summary>
	/// With 3 states, calls show states 0, 1 and 2; the third call brings currentState to 3 and the
	/// platform falls. The sound index uses the state before the increment.
	/// </summary>
	public void Crumb() {
		int statesCount = states.Length;
		if (statesSFX.Length > currentState) {
			Play3dAudio(statesSFX[currentState]);
		}
		if(currentState < statesCount) {
			graphicsObject.GetComponent<SpriteRenderer>().sprite = states[currentState];
			currentState++;
		}
		if(currentState == statesCount) {
			if(!gameObject.GetComponent<Rigidbody2D>()) {
				gameObject.AddComponent<Rigidbody2D>();
				gameObject.layer =  LayerMask.NameToLayer("BackgroundObjects");
			}
			CancelInvoke("Crumb");
			CancelInvoke("ResetPlatform");
			Invoke("ResetPlatform", spawnDelay);
		}

	}

	public override void OnCollisionEnterPlayer (CCPlayer player, Collision2D coll) {
		base.OnCollisionEnterPlayer(player, coll);
		startCrumbling();
	}

	void startCrumbling() {
		// Only starts from the untouched state, so later contacts don't restart the sequence.
		if(currentState == 0) {
			CancelInvoke("Crumb");
			InvokeRepeating("Crumb", 0, interval);
			iTween.ShakePosition(graphicsObject, new Vector3(0.2f, 0f, 0f), 2f);
		}
	}

	public override void OnCollisionEnterEnemy (CCEnemy enemy, Collision2D coll) {
		base.OnCollisionEnterEnemy(enemy, coll);
		startCrumbling();
	}


}
