/*
 * Every quarter second, starting at once, casts the player rays and writes playerSpotted and
 * playerInAttackRange onto the enemy, where the patrol and search behaviours read them.
 */
using UnityEngine;

public class CCEnemyBehaviorViewshed : CCEnemyBehavior {

    private void
    OnDrawGizmos() {
        Gizmos.color = UnityEngine.Color.green;
        DrawRaycasts(playerSpottedRaycasts);

        Gizmos.color = UnityEngine.Color.red;
        DrawRaycasts(playerInAttackRangeRaycasts);
    }

    public override void CCStart() {
        base.CCStart();

        InvokeRepeating("CheckRaycastLoop", 0f, 0.25f);

    }

    public Vector2[] playerSpottedRaycasts;
    public Vector2[] playerInAttackRangeRaycasts;
    public LayerMask whatIsPlayer;

    public void
    CheckRaycastLoop() {
        enemy.playerSpotted = CheckRaycasts(playerSpottedRaycasts, whatIsPlayer);

        enemy.playerInAttackRange = canAttackPlayer();
        
    }

    /// <summary>
    /// True only when an attack behaviour sits on the same object, the rays hit the player and its
    /// weapon can shoot.
    /// </summary>
    private bool
    canAttackPlayer() {
        CCEnemyBehaviorAttack attacker = GetComponent<CCEnemyBehaviorAttack>();
        bool canAttack = CheckRaycasts(playerInAttackRangeRaycasts, whatIsPlayer);
        if ( attacker != null ) {
            return canAttack && attacker.CanAttack();
        }
        return false;
    }
}
