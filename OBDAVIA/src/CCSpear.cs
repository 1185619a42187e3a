/*
 * Readies a pooled spear when it spawns and parks it when it despawns.
 */
using UnityEngine;

public class CCSpear : CCObject {
    public int damage = 3;
    private readonly float defaultGravityScale = 1.0f;

    public override void OnSpawn() {
        // Spawn makes the body dynamic with gravity and copies damage into CCDamagePlayer. Despawn
        // returns the spear to the origin and makes it kinematic so it stays still while pooled.
        gameObject.GetComponent<Rigidbody2D>().isKinematic = false;
        GetComponent<Rigidbody2D>().gravityScale = defaultGravityScale;
        GetComponent<CCDamagePlayer>().damage = damage;
    }

    public override void OnDespawn() {
        gameObject.transform.position = Vector2.zero;
        gameObject.transform.rotation = Quaternion.identity;
        gameObject.GetComponent<Rigidbody2D>().isKinematic = true;
    }
}
