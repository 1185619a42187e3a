/*
 * Runs a flying boss that shoots bullets and plays wing-flap sounds on repeating timers, and
 * knocks back the player on contact. Each accepted hit subtracts damage and starts a flash cycle
 * that disables its collider until the cycle ends. Each hit also reschedules shooting and raises
 * speedOffset according to the fraction of lives left. At zero lives it is destroyed, and every
 * pending invoke is cancelled.
 */
using UnityEngine;

public class CCPterodactylBoss : CCMovablePlatform
{
    private Vector2 force = new Vector2(100, 0);
    private int damage = 3;

    [CCMapProperty(true)]
    private int lives = 30;
    private int flashes = 10;
    private float flashInterval = 0.25f;
    private int startLives = 30;
    private bool hitable = true;
    float yStartPosition;
    private bool flashed;
    private int flashCount;

    [CCMapProperty(true)]
    private float startShootInterval = 0.8f;

    public AudioClip[] hurtSFX, deathSFX, shootSFX, wingFlapSFX;
    public ParticleSystem hitParticle, deathParticle;
    public SkeletonAnimation skeletonAnimation;
    public CCBullet bulletPrefab;

    public override void CCStart()
    {
        base.CCStart();
        // Later hits measure the remaining fraction against this value.
        startLives = lives;
        flashCount = 0;

        yStartPosition = transform.position.y;
        InvokeRepeating("Shoot", 0, startShootInterval);
        InvokeRepeating("WingFlap", 0, 1.0f);
    }

    public void WingFlap()
    {
        Play3dAudioRandom(wingFlapSFX);
    }

    public override void OnCollisionEnterPlayer(CCPlayer player, Collision2D coll)
    {
        base.OnCollisionEnterPlayer(player, coll);

        // Only the horizontal sign and size matter below; for example, a player directly to the
        // right gives (1,0) and a push of (150,0).
        Vector2 direction = player.transform.position - transform.position;
        direction.Normalize();

        Vector2 force = new Vector2(this.force.x * direction.x * 1.5f, this.force.y);

        player.Hit(damage, force, coll.contacts[0].point, gameObject);
    }

    public void FlashToColor(Color color)
    {
        skeletonAnimation.skeleton.r = color.r;
        skeletonAnimation.skeleton.g = color.g;
        skeletonAnimation.skeleton.b = color.b;
        skeletonAnimation.skeleton.a = color.a;
    }

    public void Shoot()
    {
        if(CCGameManager.GetInstance().paused)  return;

        float d = transform.position.y - yStartPosition;
        // Shoots only while no more than 2 units below its starting height.
        if(d > -2) {
            CCObject bulletObject = poolManager.Spawn(bulletPrefab, transform.position, transform.rotation) as CCObject;
            Physics2D.IgnoreCollision(bulletObject.GetComponent<Rigidbody2D>().GetComponent<Collider2D>(), boxCollider);
            bulletObject.GetComponent<Rigidbody2D>().isKinematic = true;
            bulletObject.GetComponent<Rigidbody2D>().isKinematic = false;
            // The push is always +x, regardless of facing; the torque is an integer from 50 to 99.
            bulletObject.GetComponent<Rigidbody2D>().AddForce(new Vector2(100, 0));
            bulletObject.GetComponent<Rigidbody2D>().AddTorque(UnityEngine.Random.Range(50, 100));
            Play3dAudioRandom(shootSFX);
        }
    }

    public void Flash()
    {
        // The collider stays off for the whole cycle, so contact cannot cause further hits.
        boxCollider.enabled = false;
        if(flashed) {
            FlashToColor(Color.white);
            flashed = false;
        } else {
            Color color = Color.white;
            color.a = 0.5f;
            FlashToColor(color);
            flashed = true;
        }
        flashCount++;
        // With flashes at 10, the eleventh call ends the cycle, restores full colour and makes the
        // boss hitable again.
        if(flashCount > flashes) {
            CancelInvoke("Flash");
            flashCount = 0;
            FlashToColor(Color.white);
            flashed = false;
            hitable = true;
            boxCollider.enabled = true;
        }
    }

    public override void Hit(Vector2 force, int damage, bool facingRight, GameObject offender)
    {
        // The base hit always runs, even while a flash cycle makes this hit be ignored.
        base.Hit(force, damage, facingRight, offender);
        if (!hitable)
        {
            return;
        }
        hitable = false;
        lives -= damage;
        if(lives > 0) {
			// For example, starting at 30 lives and taking 3 damage gives 27 lives and 0.9, so the
			// flash interval is 0.215, speedOffset is 0.3 and the shoot interval is 0.97; near 0
			// lives these approach 0.125, 3 and 0.25.
			float percentage = (float)lives / startLives;
            flashInterval = 0.125f + 0.1f * percentage;
            InvokeRepeating("Flash", 0, flashInterval);
			speedOffset = 3 - 3 * percentage;
            Play3dAudioRandom(hurtSFX);
            CancelInvoke("Shoot");
			float newInterval = 0.25f + startShootInterval * percentage;
            InvokeRepeating("Shoot", 0, newInterval);
            poolManager.Spawn(hitParticle, transform.position, Quaternion.identity);
        } else {
            CCDestroy();
        }
    }

    public override void OnCCDestroy()
    {
        base.OnCCDestroy();
        poolManager.Spawn(deathParticle, transform.position, Quaternion.identity);
        Play3dAudioRandom(deathSFX);
        // Stops Shoot, WingFlap and any running Flash.
        CancelInvoke();
    }
}
