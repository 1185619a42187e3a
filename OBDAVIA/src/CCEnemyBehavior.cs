/*
 * Base for enemy behaviours: it finds the sibling CCEnemy, hands its properties to Reflect at
 * start, and casts lists of local rays from RaycastStartTransform, both as editor gizmos and as
 * physics checks that subclasses use.
 */
using UnityEngine;

public class CCEnemyBehavior : CCReflection {
    private CCEnemy _enemy;

    /// <summary>
    /// Looks up CCEnemy on first read and caches it; a set value replaces the cache.
    /// </summary>
    public CCEnemy enemy {
        get {
            if ( _enemy == null ) {
                _enemy = GetComponent<CCEnemy>();
            }
            return _enemy;
        }
        set {
            _enemy = value;
        }
    }

    public Transform RaycastStartTransform;

    public override void
    CCStart() {
        base.CCStart();
        Reflect( enemy.properties );
    }

    public override bool
    IgnoreMapPropertyWarnings(string field) {
        return true;
    }

    public void
    DrawRaycasts(Vector2[] raycasts) {
        foreach ( Vector2 raycast in raycasts) {
            Vector2 rayOnTransform = transformRay(raycast);
            Gizmos.DrawRay( RaycastStartTransform.position, rayOnTransform);
        }
    }

    /// <summary>
    /// Each ray's length is its own transformed magnitude; returns true on the first hit and false
    /// for an empty array.
    /// </summary>
    public bool
    CheckRaycasts(Vector2[] raycasts, LayerMask mask) {
        foreach ( Vector2 raycast in raycasts) {
            Vector2 rayOnTransform = transformRay(raycast);
            float length = rayOnTransform.magnitude;
            if ( Physics2D.Raycast( RaycastStartTransform.position, rayOnTransform, length, mask) ) {
                return true;
            }
            
        } 
        return false;
    }

    /// <summary>
    /// Uses the absolute local scale so a negative scale never mirrors the ray: (1,-2) with scale
    /// (-2,1) gives (2,-2), which is then rotated.
    /// </summary>
    private Vector2
    transformRay(Vector2 raycast) {
        float x = raycast.x;
        float y = raycast.y;

        x *= Mathf.Abs( transform.localScale.x );
        y *= Mathf.Abs( transform.localScale.y );

        return RaycastStartTransform.rotation * new Vector2(x, y);
    }

    public virtual void
    Hit(Vector2 force, int damage, bool facingRight, GameObject offender) {

    }

    public virtual void
    Flip() {

    }


}
