/*
 * While the player is unspotted, turns the enemy around every 3 seconds to look both ways;
 * spotting the player cancels the pending turn.
 */
using UnityEngine;

public class CCEnemyBehaviorSearchPlayer : CCEnemyBehavior {
    
    [CCMapProperty(true)]
    public bool searchPlayer = true; 

    public void
    SearchPlayer() {
        if ( !enemy.playerSpotted ) {
            enemy.Flip();
        }
    }
    
    public override void
    CCUpdate() {
        base.CCUpdate();

        if ( searchPlayer ) {
            if ( !enemy.playerSpotted ) {
                // This guard keeps only one timed turn pending.
                if (!IsInvoking("SearchPlayer") ) {
                    Invoke("SearchPlayer", 3);
                }
            } else {
                CancelInvoke("SearchPlayer");
            }
        }
    }



}
