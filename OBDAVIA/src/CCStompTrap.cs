/*
 * Drives a crushing block that drops, stops on impact, rises back to its start height, and can
 * drop again. Its state is four flags, armed and moving for each of fall and lift, plus a
 * countdown time. Each fixed step lowers time; when neither move is armed, auto mode or a raycast
 * hit on the player layer arms a fall. When time runs out, the armed move starts by setting the
 * gravity scale to 1 or −1. CCStart copies damage and force into every child CCDamagePlayer.
 */
using UnityEngine;

public class CCStompTrap : CCObject {
    public LayerMask whatIsPlayer;
    [CCMapProperty(true)]
    public int damage = 3;
    [CCMapProperty(true)]
    public float liftTime = 1.0f;
    [CCMapProperty(true)]
    public float fallTime = 1.0f;
    [CCMapProperty(true)]
    public bool auto = true;
    public Vector2[] viewshedRaycasts;
    public Vector2[] raycastStartPoints;

    private bool fallTriggered = false;
    private bool liftTriggered = false;
    private bool falling = false;
    private bool lifting = false;
    private float time = 0.0f;

    private Vector2 startPosition;
    [CCMapProperty(true)]
    public Vector2 force;

    [CCMapProperty(true)]
    public float startDelay;

    public override void CCStart() {
        base.CCStart();
        startPosition = transform.position;
        GetComponent<Rigidbody2D>().gravityScale = 0;
        CCDamagePlayer[] damageCollider = gameObject.transform.GetComponentsInChildren<CCDamagePlayer>();
        foreach(CCDamagePlayer damagePlayer in damageCollider) {
            damagePlayer.damage = damage;
            damagePlayer.force = force;
        }

        // An auto trap is armed at start with startDelay in place of fallTime, so a startDelay of
        // 0.5 drops it half a second in.
        if (auto) {
            fallTriggered = true;
            time = startDelay;
        }
    }

    public override void OnCollisionEnterGround(Collision2D coll) {
        base.OnCollisionEnterGround(coll);
        if (!liftTriggered) {
            falling = false;
            fallTriggered = false;
            Stop();
            liftTriggered = true;
            time = liftTime;
        }
    }

    public override void OnCollisionEnterCCObject(CCObject obj, Collision2D coll) {
        base.OnCollisionEnterCCObject(obj, coll);
        if (!liftTriggered) {
            falling = false;
            fallTriggered = false;
            Stop();
            liftTriggered = true;
            // Hitting the player lets the lift start on the next fixed step, because time is 0;
            // any other object makes it wait liftTime.
            if (coll.gameObject.tag == "Player") {
                time = 0f;
            } else {
                time = liftTime;
            }
        }
    }

    private void Lift() {
        GetComponent<Rigidbody2D>().velocity = new Vector2(0, 0);
        // A negative gravity scale pulls the block upward, and zeroing the velocity first makes it
        // start from rest.
        GetComponent<Rigidbody2D>().gravityScale = -1;
        lifting = true;
        fallTriggered = false;
        falling = false;
        
    }

    private void Fall() {
        GetComponent<Rigidbody2D>().velocity = new Vector2(0, 0);
        GetComponent<Rigidbody2D>().gravityScale = 1;
        falling = true;
        liftTriggered = false;
        lifting = false;
    }

    public override void CCFixedUpdate() {
        base.CCFixedUpdate();

        time -= Time.fixedDeltaTime;

        if (lifting) {
            // The start height is the position captured in CCStart. Stop holds the block there,
            // and clearing liftTriggered lets the arming check below arm the next fall.
            if (transform.position.y >= startPosition.y) {
                lifting = false;
                liftTriggered = false;
                Stop();
            }
        }

        if (!fallTriggered && !liftTriggered) {
            if (auto || CheckRaycasts(viewshedRaycasts, whatIsPlayer)) {
                TriggerFall();
            }
        }

        // Time keeps going below zero while the trap is idle, so an armed move whose motion has
        // not started begins at once. A pending lift is checked before a pending fall.
        if (time <= 0f) {
            if (liftTriggered && !lifting) {
                Lift();
            } else if (fallTriggered && !falling) {
                Fall();
            } 
        }
    }

    private void Stop() {
        GetComponent<Rigidbody2D>().gravityScale = 0;
        GetComponent<Rigidbody2D>().velocity = new Vector2(0, 0);
    }


    private void TriggerFall() {
        fallTriggered = true;
        time = fallTime;
    }

    private void OnDrawGizmos() {
        if (!auto) {
            Gizmos.color = Color.green;
            DrawRaycasts(viewshedRaycasts);
        }
    }

    public void DrawRaycasts(Vector2[] raycasts) {
        for (int i = 0; i < raycasts.Length; i++) {
            Vector3 newStart = transform.position;
            // raycastStartPoints is read at the same index as each ray, so it needs at least as
            // many entries as the ray array.
            newStart.x += raycastStartPoints[i].x;
            newStart.y += raycastStartPoints[i].y;

            Gizmos.DrawRay(newStart, raycasts[i]);
        }
    }

    public bool CheckRaycasts(Vector2[] raycasts, LayerMask mask) {
        for (int i = 0; i < raycasts.Length; i++) {
            Vector3 newStart = transform.position;
            newStart.x += raycastStartPoints[i].x;
            newStart.y += raycastStartPoints[i].y;

            // The distance is the vector's length, so each ray ends exactly at its start point
            // plus the vector.
            if (Physics2D.Raycast(newStart, raycasts[i], raycasts[i].magnitude, mask)) {
                Debug.Log("True");
                return true;
            }
        }

        return false;
    }
}
