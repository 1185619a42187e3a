/*
 * Drives a map avatar's Spine animation from its own position changes each frame. It loads player
 * 0's saved skin once at start. Any movement plays Walk and resets the idle timer, and only
 * horizontal movement turns the avatar. Standing still long enough switches it to Idle.
 */
using UnityEngine;
using Spine.Unity;

public class CCWorldMapPlayer : MonoBehaviour {
    private bool facingRight = true;
    private float previousX = 0;
    private float previousY = 0;
    public SkeletonAnimation spine;
    private float standingTime = 0;

    // Use this for initialization
    void Start() {
        previousX = transform.position.x;
        string skin = CCDataManager.LoadSkinForPlayer(0);
        // If no skin is saved, the skeleton keeps its current skin.
        if (skin != null) {
            spine.skeleton.SetSkin(skin);
        }
    }

    // Update is called once per frame
    void Update() {
        float x = transform.position.x;
        float y = transform.position.y;

        if (previousX != x || previousY != y)
        {
            if(previousX < x && facingRight == false) {
                facingRight = true;
                // Facing is a Y rotation of 0 or 180 on the Spine object, keeping the avatar's own
                // Z tilt.
                spine.transform.rotation = Quaternion.Euler(0, 0, transform.rotation.eulerAngles.z);
            } else if(previousX > x && facingRight == true) {
                facingRight = false;
                spine.transform.rotation = Quaternion.Euler(0, 180, transform.rotation.eulerAngles.z);
            }
            previousX = x;
            previousY = y;
            
            // The check keeps an already playing animation from being reassigned on every moving
            // frame.
            if(spine.AnimationName != "Walk")
            {
                spine.AnimationName = "Walk";
            }
            standingTime = 0;
        }
        else
        {
            // This adds the frame's time per still frame; at 0.02 a frame, the thirteenth frame
            // reaches 0.26 and triggers Idle.
            standingTime += Time.deltaTime;
            if (standingTime > 0.25f)
            {
                if (spine.AnimationName != "Idle")
                {
                    spine.AnimationName = "Idle";
                }
            }
        }
    }
}
