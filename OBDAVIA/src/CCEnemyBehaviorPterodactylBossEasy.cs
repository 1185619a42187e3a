/*
 * Enemy behaviour that adds nothing to the shared base behaviour.
 */
using UnityEngine;

public class CCEnemyBehaviorPterodactylBossEasy : CCEnemyBehavior {

}
