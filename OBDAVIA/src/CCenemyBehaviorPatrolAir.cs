/*
 * Flies back and forth around enemy.position: it pushes along the facing direction, alternates a
 * fixed vertical force up and down between distance.y above and below that anchor, caps speed at
 * speed.x, and flips at distance.x on either side.
 */
using UnityEngine;

public class CCenemyBehaviorPatrolAir : CCEnemyBehavior {
    [CCMapProperty(true)]
    public Vector2 distance = new Vector2( 5f, 0);
    [CCMapProperty(true)]
    public Vector2 speed = new Vector2(5, 0);
    
    private float accelerate = 2000;
    private bool courseUp;

    private bool stop;

    public override void
    CCStart() {
        base.CCStart();
    }

    public override void
    CCFixedUpdate() {
        if ( !stop ) {
            Rigidbody2D body = GetComponent<Rigidbody2D>();
            float direction = this.enemy.IsFacingRight() == false ? -1 : 1;
            Vector2 currentForce = Vector2.right * accelerate * Time.deltaTime * direction;
            float upperMax = enemy.position.y + this.distance.y;
            float lowerMax = enemy.position.y - this.distance.y;
            // courseUp starts false, so with anchor y 0 and distance.y 5 the enemy first heads
            // down below -5, then up past 5.
            if ( courseUp ) {  
                if ( transform.position.y > upperMax ) {
                    courseUp = false;
                } else {
                    currentForce.y = speed.y;
                }
            } else {
                if ( transform.position.y < lowerMax ) {
                    courseUp = true;
                } else {
                    currentForce.y = -speed.y;
                }

            }
            body.AddRelativeForce( currentForce );

            if ( body.velocity.magnitude > speed.x ) {
                body.velocity = body.velocity.normalized * speed.x;
            }
               
        
            float rightMax = enemy.position.x + this.distance.x;
            float leftMax = enemy.position.x - this.distance.x;
            // Flips only when past a bound and still facing outward, so it does not flip back
            // every step while outside.
            if ( transform.position.x <= leftMax && !enemy.IsFacingRight() ) {
                enemy.Flip();
            } 
            if ( transform.position.x >= rightMax && enemy.IsFacingRight() ) {
                enemy.Flip();
            }

        }
    }

    /// <summary>
    /// stop is only ever set here and never cleared, so after this call CCFixedUpdate no longer
    /// moves the body.
    /// </summary>
    public void
    Stop(bool stop) {
        this.stop = true;
        GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        GetComponent<Rigidbody2D>().isKinematic = true;
        GetComponent<Rigidbody2D>().isKinematic = false;

    }
}
