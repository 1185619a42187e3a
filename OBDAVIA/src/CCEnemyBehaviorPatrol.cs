/*
 * Drives a ground or flying patrol each physics step: it turns the enemy at ledges and obstacles,
 * then pushes it forward at walk or run speed. Movement pauses while the player is in attack range
 * or an attack runs, unless alwaysRun is set, and this behaviour adds no force at all under
 * alwaysAttack. Walking also needs ground under the front or back rays unless isFlying is set.
 */
using UnityEngine;

public class CCEnemyBehaviorPatrol : CCEnemyBehavior {

    [CCMapProperty(true)]
    public float walkSpeed = 3;
    [CCMapProperty(true)]
    public float walkAccelerate = 3000;
    [CCMapProperty(true)]
    public float runSpeed = 8;
    [CCMapProperty(true)]
    public float runAccelerate = 3000;
    [CCMapProperty(true)]
    public bool canRun;
    public bool isFlying;

    private void
    OnDrawGizmos() {
        Gizmos.color = UnityEngine.Color.yellow;
        DrawRaycasts(groundRaycasts);

        Gizmos.color = UnityEngine.Color.cyan;
        DrawRaycasts(groundBehindRaycasts);

        Gizmos.color = UnityEngine.Color.red;
        DrawRaycasts(obstacleRaycasts);
    }
    
    public Vector2[] groundRaycasts;
    public Vector2[] groundBehindRaycasts;
    public Vector2[] obstacleRaycasts;
    
    public LayerMask whatIsGround;
    public LayerMask whatIsObstacle;
    

    public override void
    CCFixedUpdate() {
        base.CCFixedUpdate();

        CheckRaycastLoop();


        if ( CheckRaycasts(groundRaycasts, whatIsGround) || isFlying || CheckRaycasts(groundBehindRaycasts, whatIsGround) ) {
            if( !enemy.alwaysAttack ) {
                if ( enemy.alwaysRun || (!enemy.playerInAttackRange && !enemy.isAttacking)) {
                    if ( canRun ) {
                        if ( enemy.playerSpotted || enemy.alwaysRun) {
                            Run();
                        } else {
                            Walk();
                        }
                    } else {
                        Walk();
                    }
                }
            }
        }
    }

    public void
    CheckRaycastLoop() {
        if ( !enemy.alwaysAttack ) { 
            if ( enemy.alwaysRun || ( !enemy.playerInAttackRange && !enemy.isAttacking) ) {

                // A ledge means the front rays find no ground; the enemy turns only if the back
                // rays still touch ground and it is not falling faster than 5 units per second.
                if ( !CheckRaycasts(groundRaycasts, whatIsGround) && !isFlying ) {
                   
                    if ( enemy.GetComponent<Rigidbody2D>().velocity.y > -5 && CheckRaycasts(groundBehindRaycasts, whatIsGround) ) {
                        enemy.Flip();
                    }
                }
                if ( CheckRaycasts(obstacleRaycasts, whatIsObstacle) ) {
                    enemy.Flip();
                }
               
            }
        }
    }

    public void
    Walk() {
        accelerate( walkSpeed, walkAccelerate );
    }

    public void
    Run() {
        accelerate( runSpeed, runAccelerate );
    }

    private void
    accelerate(float maxSpeed, float acceleration) {
        Rigidbody2D body = GetComponent<Rigidbody2D>();
        float isRight = this.enemy.IsFacingRight() == false ? -1 : 1;

        // Force scales with acceleration times the step time: 3000 at a 0.02 step gives 60 along
        // the body's own x axis.
        Vector2 currentForce = Vector2.right * acceleration * Time.deltaTime * isRight;
        body.AddRelativeForce( currentForce );
        
        // Clamps the whole velocity, vertical part included: (4,-3) at a max of 3 becomes
        // (2.4,-1.8).
        if ( body.velocity.magnitude > maxSpeed  ) {
            body.velocity = body.velocity.normalized * maxSpeed;   
        } 
    }


}
