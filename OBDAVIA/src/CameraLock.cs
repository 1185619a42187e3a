/*
 * Holds the camera at the local position, rotation and scale it had on Start until a remote
 * trigger unlocks it; LockCamera and UnlockCamera each swap the remote trigger's label and
 * callback to the opposite action, so the controller offers only the action that currently
 * applies.
 */
using UnityEngine;
using RemoteBrain;


public class CameraLock : MonoBehaviour
{
	#region MonoBehavior member variables

	private bool            cameraLocked;
	private Vector3         position;
	private Quaternion      rotation;
	private Vector3         localScale;

	#endregion


	#region MonoBehaviour

	private void Start()
	{
		cameraLocked = true;
		position     = transform.localPosition;
		rotation     = transform.localRotation;
		localScale   = transform.localScale;

		RemoteBrainServer.instance.AddRemoteTrigger("Unlock Camera", UnlockCamera);
	}

	private void Update()
	{
		// Reapplied every frame, so any other movement of the camera is undone while locked.
		if (cameraLocked)
		{
			transform.localPosition = position;
			transform.localRotation = rotation;
			transform.localScale    = localScale;
		}
	}

	#endregion


	#region Public methods

	public void LockCamera()
	{
		RemoteBrainServer.instance.UpdateRemoteTrigger("Lock Camera", "Unlock Camera", UnlockCamera);

		cameraLocked = true;
	}

	public void UnlockCamera()
	{
		RemoteBrainServer.instance.UpdateRemoteTrigger("Unlock Camera", "Lock Camera", LockCamera);

		cameraLocked = false;
	}

	#endregion
}
