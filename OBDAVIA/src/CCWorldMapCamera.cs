/*
 * Moves a world-map camera with either a target or a mouse drag, keeping the view inside a map
 * sprite. Start turns the orthographic half-height and screen aspect into clamp limits. LateUpdate
 * then snaps to the target whenever it moves, and lets a held mouse button override that position.
 */
using UnityEngine;

public class CCWorldMapCamera : MonoBehaviour {
	
	private Vector3 origin, difference, pos, oldTargetPosition;
	
	private bool drag = false;
	public Transform target;
	public SpriteRenderer spriteBounds;
	private float rightBound, leftBound, topBound, bottomBound;
	
	void Start () {
        float h = Camera.main.GetComponent<Camera>().orthographicSize;
		float w = (h * Screen.width)/Screen.height;
		// Half-width h=5 on 1920x1080 gives w≈8.89; a 40-wide sprite yields limits −11.11 to 11.11
		// around the world origin.
		leftBound = w - spriteBounds.sprite.bounds.size.x / 2;
		rightBound = spriteBounds.sprite.bounds.size.x / 2 - w;
	    bottomBound = h - spriteBounds.sprite.bounds.size.y / 2;
	    topBound = spriteBounds.sprite.bounds.size.y / 2 - h;
	}
	
	void LateUpdate () {
		if(!target.position.Equals(oldTargetPosition)) {
			oldTargetPosition = target.position;
			pos = new Vector3(target.position.x, target.position.y, transform.position.z);
			pos.x = Mathf.Clamp(pos.x, leftBound, rightBound);
			pos.y = Mathf.Clamp(pos.y, bottomBound, topBound);
			transform.position = pos;
		}
		if(Input.GetMouseButton(0)) {
			// Measured from the current camera position on each frame, so the grabbed world point
			// stays under the cursor.
			difference = Camera.main.ScreenToWorldPoint(Input.mousePosition) - transform.position;
			if(drag == false) {
				drag = true;
				origin = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			}
		} else {
			drag = false;
		}
		if(drag){
			Vector3 newPos = origin - difference;
			newPos.x = Mathf.Clamp(newPos.x, leftBound, rightBound);
			newPos.y = Mathf.Clamp(newPos.y, bottomBound, topBound);
			
			transform.position = newPos;
		}
	}   
	
}
