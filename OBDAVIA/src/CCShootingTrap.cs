/*
 * Sets a trap's placement and facing once at start, then keeps firing pooled bullets in that
 * direction on a timer. CCStart shifts the local position by a fixed offset plus one chosen by
 * orientation, then sets the trap's rotation. It stores a bullet rotation a further 90 degrees
 * round and schedules Shoot. Each Shoot spawns a bullet at the spawn transform, sets its range,
 * chooses force and gravity from the same orientation, plays the sound and pushes the bullet.
 */
using UnityEngine;
using UnityEngine.UI;

public class CCShootingTrap : CCObject {
    public enum Orientation {
        TOP, DOWN, LEFT, RIGHT
    }

    public CCObject shootingObject;
    [CCMapProperty(true)]
    public float firstShoot = 2.0f;
    [CCMapProperty(true)]
    public float repeatTime = 2.0f;
    [CCMapProperty(true)]
    public Orientation orientation = Orientation.TOP;
    public Transform bulletSpawnPosition;
    [CCMapProperty(true)]
    public float speed = 1000.0f;
    public AudioClip shootSFX;
    private Quaternion bulletRotation;

    public override void CCStart() {
        base.CCStart();

        // This shift applies to every orientation before the per-orientation offsets, so a DOWN
        // trap ends up 1.75 higher in y (−0.72 + 2.47).
        base.transform.localPosition += new Vector3(0f, -0.72f, 0f);

        Vector3 rotation;
        switch (orientation) {
            case Orientation.DOWN:
                rotation = new Vector3(0f, 0f, 180f);
                base.transform.localPosition += new Vector3(0f, 2.47f, 0f);
                break;
            case Orientation.LEFT:
                rotation = new Vector3(0f, 0f, 90f);
                base.transform.localPosition += new Vector3(1.25f, 1.11f, 0f);
                break;
            case Orientation.RIGHT:
                rotation = new Vector3(0f, 0f, 270f);
                base.transform.localPosition += new Vector3(-1.25f, 1.11f, 0f);
                break;
            default:
                rotation = new Vector3();
                break;
        }
        base.transform.rotation = Quaternion.Euler(rotation);
        // Bullets face 90 degrees past the trap: a TOP trap at 0 fires bullets at 90, and a RIGHT
        // trap at 270 fires them at 360.
        bulletRotation = Quaternion.Euler(rotation + new Vector3(0f, 0f, 90f));

        // Shoot first runs after firstShoot seconds and then every repeatTime seconds; it is
        // looked up by name, so renaming it stops the firing.
        InvokeRepeating("Shoot", firstShoot, repeatTime);
    }

    private void Shoot() {
        Vector2 force = new Vector2();
        CCObject bullet = poolManager.Spawn(shootingObject, bulletSpawnPosition.position, bulletRotation) as CCObject;
        bullet.GetComponent<CCBullet>().range = 100.0f;
        // Vertical shots keep a gravity scale of 1, so they arc; horizontal shots get 0 and fly
        // straight. TOP falls to the default branch.
        switch (orientation) {
            case Orientation.DOWN:
                force.y = -speed;
                bullet.GetComponent<Rigidbody2D>().gravityScale = 1.0f;
                break;
            case Orientation.LEFT:
                force.x = -speed;
                bullet.GetComponent<Rigidbody2D>().gravityScale = 0.0f;
                break;
            case Orientation.RIGHT:
                force.x = speed;
                bullet.GetComponent<Rigidbody2D>().gravityScale = 0.0f;
                break;
            default:
                force.y = speed;
                bullet.GetComponent<Rigidbody2D>().gravityScale = 1.0f;
                break;
        }
        Play3dAudio(shootSFX, false);
        if (bullet.GetComponent<Rigidbody2D>() != null) {
            bullet.GetComponent<Rigidbody2D>().AddForce(force);
        }
    }
}
