/*
 * Makes the patrol faster with every hit: each hit adds increase to both walk and run speed, so
 * walk speed 3 with increase 1 becomes 5 after two hits.
 */
using UnityEngine;
using System;

[System.Serializable]
public class SpeedToLive {
    public float speed;
    public float live;
}

[RequireComponent( typeof(CCEnemy) )]
[RequireComponent( typeof(CCEnemyBehaviorPatrol) ) ]
public class CCEnemyBehaviorSpeedDependsOnLives : CCEnemyBehavior {

    public float increase;

    public override void
    Hit(Vector2 force, int damage, bool facingRight, GameObject offender) {
        base.Hit(force, damage, facingRight, offender);

        GetComponent<CCEnemyBehaviorPatrol>().walkSpeed += increase;
        GetComponent<CCEnemyBehaviorPatrol>().runSpeed += increase;

    }


}
