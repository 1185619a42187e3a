/*
 * Each frame, a ray check looks for ground and records where it hit. Once the object is grounded
 * and more than footStepDistance from the last recorded step, it records a new step, plays the
 * clip through CCObject and, 0.1 s later, spawns the particle effect. The effect appears at
 * groundContact, the point stored by the most recent successful ground check.
 */
using UnityEngine;

public class CCFootstepSound : MonoBehaviour {

	public AudioClip footStepSFX;
	public float footStepDistance;
	public Vector3 groundCheck;
	public LayerMask whatIsGround;
	public ParticleSystem footStepParticleEffect;
	
	private Vector3 lastStepPosition;
	private Vector3 groundContact;
	
	void Start()
	{
		UpdateLastStepPosition();
		ScaleGroundCheck();
	}
	
	void ScaleGroundCheck()
	{
		// Scales the check once by the largest value in the array CCUtils builds from localScale,
		// e.g. (0,-1,0) with scale (1,2,1) becomes (0,-2,0); calling it again would scale it
		// again.
		groundCheck = groundCheck * Mathf.Max(CCUtils.Vector3ToArray(transform.localScale));
	}

	// Update is called once per frame
	void Update () {
		if(IsGrounded() && IsTimeForNextFootstep())
		{
			UpdateLastStepPosition();
			
			PlayFootStepSound();
			
			// Skips queuing a second spawn while one is still pending, so one step never produces
			// two effects.
			if(!IsInvoking("FootstepsParticleEffect"))
			{
				//delay particle by a bit
				Invoke("FootstepsParticleEffect", 0.1f);
			}
		}
	}
	
	public void FootstepsParticleEffect()
	{
		GetComponent<CCObject>().poolManager.Spawn(footStepParticleEffect, groundContact, Quaternion.identity, gameObject.transform);
	}
	
	bool IsTimeForNextFootstep()
	{
		return Vector3.Distance(transform.position, lastStepPosition) > footStepDistance;
	}
	
	bool IsGrounded()
	{
		Vector2 position = (Vector2)transform.position;
		
        // The ray length comes from groundCheck.y and only layers in whatIsGround are hit; the
        // first qualifying hit decides the result and sets groundContact.
        RaycastHit2D[] hits = Physics2D.RaycastAll(position, Vector2.up, groundCheck.y, whatIsGround.value);
		for( int i = 0; i < hits.Length; i++ )
        {
				if(hits[i].collider != null)
				{
					//if we hit anything but a one way object
					if(hits[i].collider.GetComponent<CCOneWayPlatform>() == null)
					{
						groundContact = hits[i].point;
						return true;
					}
					else
					{
						//only hit when going down
						if(GetComponent<Rigidbody2D>().velocity.y <= 0)
						{
							groundContact = hits[i].point;
							return true;
						}
					}
				}
		}
		return false;
	}
	
	void OnDrawGizmos() {
        Vector2 position = (Vector2)transform.position;
		// Draws a ray of the same length as the ground check so it can be tuned in the editor.
		Gizmos.DrawRay(position, new Vector2(0, groundCheck.y));
    }
	
	void UpdateLastStepPosition()
	{
		lastStepPosition = transform.position;
	}
	
	void PlayFootStepSound()
	{
		GetComponent<CCObject>().Play3dAudio(footStepSFX, false);
	}
}
