/*
 * Fires the attached weapon, first copying a positive attack speed and range onto it; zero or
 * negative values leave the weapon's own settings.
 */
using UnityEngine;

public class CCEnemyBehaviorAttack : CCEnemyBehavior {
    [CCMapProperty(true)]
    public float attackRange;
    [CCMapProperty(true)]
    public float attackSpeed;

    public CCWeapon weapon;

    public bool
    CanAttack() {
        return weapon.CanShoot();
    }

    public void
    Attack() {
        if ( attackSpeed > 0 && weapon != null ) {
            // Speed is horizontal only; the weapon's y speed becomes zero.
            weapon.speed = new Vector2(attackSpeed, 0);
        }
        if ( attackRange > 0 && weapon != null ) {
            weapon.range = attackRange;
        }

        if ( weapon != null ) {
            weapon.Shoot();
        } else {
            Debug.Log("!NO WEAPON ATTACHED:"+gameObject.name);
        }

    }
}
