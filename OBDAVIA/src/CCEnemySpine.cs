/*
 * Mirrors an Animator's current state onto a Spine skeleton. Each frame, Update asks EnteredState whether
 * layer 0 of the Animator has just entered a state whose name matches one of the skeleton's
 * animations; if so, it switches the Spine animation and sets its loop flag. Spine callbacks
 * registered in Start report back to the enemy: a completed Attack ends the attack on CCEnemy, and
 * an Attack event calls CCEnemyBehaviorAttack. The skeleton's starting tint is saved so that
 * FlashToColor can be undone.
 */
using UnityEngine;
using Spine;

[RequireComponent(typeof(CCEnemy))]
[RequireComponent(typeof(Animator))]
public class CCEnemySpine : MonoBehaviour
{
	public SkeletonAnimation skeletonAnimation;
    private Animator animator;
	/// <summary>
	/// Holds the last name EnteredState returned true for, so each switch happens once rather than on every
	/// frame the state stays active.
	/// </summary>
	private string currentAnimation;
	private Color originalColor;
	public bool loopAttack = true;

	public void FlashToColor(Color color)
	{
		skeletonAnimation.skeleton.r = color.r;
		skeletonAnimation.skeleton.g = color.g;
		skeletonAnimation.skeleton.b = color.b;
		skeletonAnimation.skeleton.a = color.a;
	}

	public void ResetColor()
	{
		FlashToColor(originalColor);
	}

	public void Start()
	{
		if(skeletonAnimation == null)
		{
			skeletonAnimation = GetComponentInChildren<SkeletonAnimation>();
		}

        animator = GetComponent<Animator> ();
        skeletonAnimation.state.Complete += (state, trackIndex, loopCount) => {
			if(state.ToString() == "Attack")
			{
				GetComponent<CCEnemy>().EndAttacking();
			}
		};
		skeletonAnimation.state.Event += (state, trackIndex, e) => {
			if(e.ToString() == "Attack" && GetComponent<CCEnemyBehaviorAttack>())
			{
				GetComponent<CCEnemyBehaviorAttack>().Attack();
			}
		};

		// Captured after setup, so ResetColor restores whatever tint the skeleton had at start.
		originalColor = new Color(skeletonAnimation.skeleton.r, skeletonAnimation.skeleton.g, skeletonAnimation.skeleton.b, skeletonAnimation.skeleton.a);
	}



    public void Update()
    {        

        if(EnteredState("Walk"))
        {
            skeletonAnimation.loop = true;
            skeletonAnimation.AnimationName = "Walk"; 
        }
        else if(EnteredState("Attack"))
        {
            // Runs only on the frame the Attack state is entered, because EnteredState returns true once per
            // change of state.
            GetComponent<CCEnemy>().StartAttacking();
            skeletonAnimation.loop = loopAttack;
            skeletonAnimation.AnimationName = "Attack"; 

           
        }
        else if(EnteredState("Run"))
        {
            skeletonAnimation.loop = true;
            skeletonAnimation.AnimationName = "Run"; 
        }
        else if(EnteredState("Idle"))
        {
            skeletonAnimation.loop = true;
            skeletonAnimation.AnimationName = "Idle"; 
        }
    }




    public bool EnteredState(string stateName)
    {
        // An Animator state with no matching Spine animation is ignored, and the current animation
        // keeps playing.
        bool hasAnimation = skeletonAnimation.skeleton.data.FindAnimation(stateName) != null;

        if(hasAnimation && currentAnimation != stateName)
        {
            bool inState = animator.GetCurrentAnimatorStateInfo(0).IsName(stateName);

            if(inState)
            {
                currentAnimation = stateName;
                return true;
            }
        };

        return false;
    }
}
