/*
 * A map object that moves along a chain of CCTarget objects: first to its moveTargetObject, then
 * to that target's own moveTargetObject and so on until a target names none; a chain that leads
 * back to an earlier target goes round for ever. It heads for each target at that target's speed
 * plus speedOffset, in units per second, waits there for the target's delay in seconds, and turns
 * round there when the target has flipPlatform. It moves from the start when the map sets
 * activated, else once triggered; a trigger after the end of the chain runs it again.
 */
using UnityEngine;

public class CCMovablePlatform : CCObject {
	[CCMapProperty(true)]
	public bool activated = false;
	[HideInInspector]
	public float speedOffset = 0f;

	private CCTarget currentTarget;
	private bool waiting;

	public override void SetupCompleted() {
		base.SetupCompleted();
		if (activated) {
			SetStartMoving();
		}
	}

	public void SetStartMoving() {
		activated = true;
		if (currentTarget == null) {
			currentTarget = moveTargetObject as CCTarget;
		}
	}

	public override void TriggerImpl() {
		SetStartMoving();
	}

	public override void CCFixedUpdate() {
		base.CCFixedUpdate();
		if (!activated || waiting || currentTarget == null) {
			return;
		}
		Vector2 position = transform.position;
		Vector2 toTarget = (Vector2) currentTarget.transform.position - position;
		float step = (currentTarget.speed + speedOffset) * Time.deltaTime;
		if (toTarget.magnitude <= step) {
			SetPosition(currentTarget.transform.position);
			ReachTarget();
		} else {
			SetPosition(position + toTarget.normalized * step);
		}
	}

	void SetPosition(Vector2 position) {
		transform.position = new Vector3(position.x, position.y, transform.position.z);
	}

	void ReachTarget() {
		CCTarget reached = currentTarget;
		currentTarget = reached.moveTargetObject as CCTarget;
		if (reached.flipPlatform) {
			Flip();
		}
		if (reached.delay > 0f) {
			waiting = true;
			Invoke("EndWaiting", reached.delay);
		}
	}

	void EndWaiting() {
		waiting = false;
	}
}
