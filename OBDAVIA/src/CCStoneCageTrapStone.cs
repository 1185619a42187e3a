/*
 * A stone that starts falling when activated, damages the first player or enemy it hits, and
 * destroys itself on hitting ground, a player or an enemy.
 */
using UnityEngine;

public class CCStoneCageTrapStone : CCObject {
    private int damage = 3;
    private int currentDamage = 3;

    public void Activate() {
        currentDamage = damage;
        // A dynamic body lets physics drop the stone, and currentDamage is restored to the value
        // set by SetDamage.
        gameObject.GetComponent<Rigidbody2D>().isKinematic = false;
    }

    public void SetDamage(int dmg) {
        damage = dmg;
        currentDamage = damage;
    }

    /// <summary>
    /// Damage is zeroed before Destroy, which acts at the end of the frame, so no further collision
    /// in that frame can deal it.
    /// </summary>
    private void RemoveStone() {
        RemoveDamage();
        Destroy(gameObject);
    }

    private void RemoveDamage() {
        currentDamage = 0;
    }

    public override void OnCollisionEnterGround(Collision2D coll) {
        RemoveStone();
    }

    public override void OnCollisionEnterPlayer(CCPlayer player, Collision2D coll) {
        // Only a positive damage value hurts the player; the stone is removed either way.
        if(currentDamage > 0) {
            player.Hit(currentDamage, false, this.gameObject);
        }
        RemoveStone();
    }

    public override void OnCollisionEnterEnemy(CCEnemy enemy, Collision2D coll) {
        if (currentDamage > 0) {
            enemy.Hit(currentDamage, false, this.gameObject);
        }
        RemoveStone();
    }
}
