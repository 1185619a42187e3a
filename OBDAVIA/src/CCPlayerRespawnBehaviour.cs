/*
 * Counts down one second through PausedUpdate, then respawns this object's player through the game
 * manager and removes itself.
 */
using UnityEngine;

public class CCPlayerRespawnBehaviour : PausableMonoBehaviour
{
	private float deathTime = 1f;
	
	public override void PausedUpdate()
	{
		deathTime -= Time.deltaTime;
		if ( deathTime <= 0 )
		{
			CCGameManager.GetInstance().RespawnPlayer( gameObject.GetComponent<CCPlayer>() );
			Destroy( this );
		}
	}
}
