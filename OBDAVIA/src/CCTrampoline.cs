/*
 * Bounces objects that land on it fast enough, applying the map-set force and playing the jump
 * animation and sound.
 */
using UnityEngine;

public class CCTrampoline : CCObject {
	[CCMapProperty(true)] public Vector2 force;

    public AudioClip jumpSFX;
    
    public override void SetupCompleted () {
        base.SetupCompleted();
    }

    public override void OnTriggerEnterCCObject (CCObject obj, Collider2D other) {
        Rigidbody2D rigidbody = obj.GetComponent<Rigidbody2D> ();

        // Only an object with a Rigidbody2D whose entering collider is exactly a CircleCollider2D,
        // falling at 5 units/s or faster, bounces; players also regain single and double jump.
        if(rigidbody != null && other.GetType() == typeof(CircleCollider2D)) {
            if(obj.GetComponent<Rigidbody2D>().velocity.y <= -5) {
                if(obj.tag == "Player") {
                        obj.GetComponent<CCPlayer> ().EnableSingleJump ();
                        obj.GetComponent<CCPlayer>().EnableDoubleJump();
                }
                GetComponent<Animator>().SetTrigger("Jump");
                rigidbody.AddRelativeForce (force);
                Play3dAudio(jumpSFX, false);
            }
        }
	}
}
