/*
 * Movable platform that the game camera can ride. If locked at start, the camera follows it on
 * rails. The first trigger on an unlocked instance only locks the camera; later triggers run the
 * base platform trigger.
 */
using System;
using UnityEngine;

public class CCMovableCamera : CCMovablePlatform {

	[CCMapProperty(true)]
	public Boolean isLocked;
	
	public override void SetupCompleted()
	{
		base.SetupCompleted();
		
		// Activated instances start moving as soon as setup finishes.
		if(this.activated)
		{
			SetStartMoving();
		}
	}
	
	public override void CCStart()
	{
		base.CCStart();
		
		if(isLocked)
		{
			this.lockCamera();
		}
	}
	
	public override void TriggerImpl()
	{
		if(isLocked)
		{
			base.TriggerImpl();
		}
		else
		{
			this.lockCamera();
			isLocked = true;
		}
	}
	
	private void lockCamera()
	{
		CCCameraFollow cameraFollower = CCGameManager.GetInstance().gameCamera.GetComponent<CCCameraFollow>();
		// Without a CCCameraFollow on the game camera, locking does nothing.
		if(cameraFollower != null)
		{
			cameraFollower.onRails = true;
			cameraFollower.follow = this.gameObject;
		}
	}
}
