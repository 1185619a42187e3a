/*
 * Moves the enemy by setting its position directly each physics step: x goes back and forth
 * between minDistance and maxDistance from the start point, and y follows a sine or square curve
 * of the distance travelled. While descending it tilts 45 degrees and plays the one-shot Attack
 * animation; when rising or level it tilts back and returns to looping Idle.
 */
using UnityEngine;

public class CCMoveByFunction: CCEnemyBehavior {
    [CCMapProperty(true)]
    public bool sinus = true;
    [CCMapProperty(true)]
    public float maxDistance = 10;
    [CCMapProperty(true)]
    public float minDistance = -10;
    
    [CCMapProperty(true)]
    public Vector2 speed = new Vector2(10, 0);
    [CCMapProperty(true)]
    public float amplitude = 5;

    public Vector3 startPoint;


    private bool attacking;
    private float currentXSpeed;
    
    public override void
    CCStart() {
        base.CCStart();
        startPoint = transform.position;
        currentXSpeed = speed.x;
    }

    public override void
    CCFixedUpdate() {
        base.CCFixedUpdate();
        
        Vector3 position = transform.position;
        // Signed distance from the start x; position.y is recomputed from it, so vertical motion
        // follows horizontal position, not time.
        float distancePassed = transform.position.x - startPoint.x;

        if ( distancePassed > maxDistance ) {
            this.currentXSpeed = -speed.x;
            CCEnemy enemy = GetComponent<CCEnemy>();
            if ( enemy.IsFacingRight() ) {
                enemy.Flip();
            } 
        }
        if ( distancePassed < minDistance ) {
            this.currentXSpeed = speed.x;
            CCEnemy enemy = GetComponent<CCEnemy>();
            if ( !enemy.IsFacingRight() ) {
                enemy.Flip();
            }
        }
        position.x += currentXSpeed * Time.deltaTime;
        float yOffset;
        if ( sinus ) {
            // With amplitude 5 and speed.y 10 this is 5 times sin(2d), peaking at 5 when d is
            // about 0.785.
            yOffset = amplitude * Mathf.Sin( distancePassed * (speed.y / amplitude) );
        } else {
            // The same inputs give 20 times d squared, so the enemy is 20 units above the start at
            // d = 1.
            yOffset = amplitude * Mathf.Pow( distancePassed * (speed.y / amplitude), 2f );
        }

        position.y = startPoint.y + yOffset;

        // Old y minus new y, so this is positive while moving down.
        float velocityY = transform.position.y - position.y;

        transform.position = position;

        SkeletonAnimation skeleton = GetComponentInChildren<SkeletonAnimation>();
        
        if ( velocityY > 0  ) {
            if ( !attacking ) {
                attacking = true;
                
                if ( skeleton.AnimationName != "Attack" ) {
                    transform.Rotate( Vector3.forward, -45f, Space.Self );
                    skeleton.loop = false;
                    skeleton.AnimationName = "Attack";
                }
            }

        } else {
            if ( attacking ) {
                attacking = false;

                if ( skeleton.AnimationName != "Idle" ) {
                    transform.Rotate( Vector3.forward, 45f, Space.Self );
                    skeleton.loop = true;
                    skeleton.AnimationName = "Idle";
                }

            }

            
        }

    }


}
