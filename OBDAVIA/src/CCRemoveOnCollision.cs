/*
 * Destroys this object through its CCObject component when its 2D collision hits a collider on the
 * Ground layer or one tagged Player, Enemy, Untagged or Weapon.
 */
using UnityEngine;

public class CCRemoveOnCollision : MonoBehaviour
{
    public void OnCollisionEnter2D(Collision2D coll)
    {
        if (coll.collider.gameObject.layer == LayerMask.NameToLayer("Ground")
            || coll.collider.tag == "Player" || coll.collider.tag == "Enemy"
            || coll.collider.tag == "Untagged" || coll.collider.tag == "Weapon")
        {
            GetComponent<CCObject>().CCDestroy();
        }
    }
}
