/*
 * Moves any CCObject entering this area to the first non-null entry of targetObjects, with a
 * particle and a sound at the target. A player entering in NORMAL game mode moves every player
 * there and re-enables their double jump; any other object moves alone.
 */
using UnityEngine;


public class CCTeleport : CCObject {
	public AudioClip teleportSFX;
	public ParticleSystem teleportParticle;

	public override void OnTriggerEnterCCObject (CCObject obj, Collider2D other)
	{
		base.OnTriggerEnterCCObject (obj, other);


		CCObject target = null; 
		foreach(string k in this.targetObjects.Keys){
			target = this.targetObjects [k];
			if (target != null) {
				break;
			}
		}
		poolManager.Spawn(teleportParticle, target.position, Quaternion.identity, target.transform);
		Play3dAudio(teleportSFX, false);
		if(obj.GetComponent<CCPlayer>() != null && CCGameManager.GetInstance().gameMode == CCGameManager.GameMode.NORMAL) {
			CCGameManager.GetInstance ().playerList.ForEach (delegate(CCPlayer player) {
				player.transform.position = target.transform.position;
		        player.EnableDoubleJump();

			});
		} else {
			obj.transform.position = target.transform.position;
		}
	}
}
