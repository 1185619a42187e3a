/*
 * A breakable box loses lives by each hit's damage and, at zero or below, is destroyed with a
 * sound and pooled particles.
 */
using UnityEngine;

public class CCBox : CCObject {

    public AudioClip destroySFX ;

    public ParticleSystem destroyParticleEffect ;

    [CCMapProperty (true)]

    public int lives = 3;

    public CCBox () { }

    public override void Hit (int damage, bool facingRight, GameObject offender) {
        // This guard ignores hits once lives run out, so destruction fires only once.
        if (lives > 0) {
            lives -= damage;
            if (lives <= 0) {
                CCDestroy();
            }
        }
    }
    public override void OnCCDestroy () {
        Play3dAudio(destroySFX, false);
        poolManager.Spawn(destroyParticleEffect, transform.position, Quaternion.identity);
    }
}
