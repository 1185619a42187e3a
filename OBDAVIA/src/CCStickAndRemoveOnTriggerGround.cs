/*
 * Stops an object once its trigger enters a collider on the Ground layer, then removes it shortly
 * after.
 */
using UnityEngine;

public class CCStickAndRemoveOnTriggerGround : MonoBehaviour {
    private float stickTime = 0.5f;

    public void OnTriggerEnter2D(Collider2D other) {
        if (other.gameObject.layer == LayerMask.NameToLayer("Ground")) {
            OnTriggerStayGround(other);
        }
    }
    /// <summary>
    /// Makes the body kinematic so it freezes in place, then schedules CCDestroy after stickTime
    /// (0.5 s). A CCBullet is also marked oblivious for that wait.
    /// </summary>
    public void OnTriggerStayGround(Collider2D other) {
        gameObject.GetComponent<Rigidbody2D>().isKinematic = true;
        gameObject.GetComponent<CCObject>().CCDestroy(stickTime);
        if(gameObject.GetComponent<CCBullet>() != null) {
            gameObject.GetComponent<CCBullet>().oblivious = true;
        }
    }
}
