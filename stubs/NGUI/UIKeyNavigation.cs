// Stand-in for NGUI's UIKeyNavigation: marks a selectable object; OnKey with an arrow key moves the
// selection to the set neighbour for that direction, or else to the nearest enabled navigable object
// lying that way (within 45 degrees). startsSelected takes the selection when enabled and none is held.
using System.Collections.Generic;
using UnityEngine;

public class UIKeyNavigation : MonoBehaviour
{
	static readonly List<UIKeyNavigation> list = new List<UIKeyNavigation>();

	public bool startsSelected;
	public GameObject onUp;
	public GameObject onDown;
	public GameObject onLeft;
	public GameObject onRight;

	void OnEnable()
	{
		list.Add(this);
		if (startsSelected && (UICamera.selectedObject == null || !UICamera.selectedObject.activeInHierarchy))
			UICamera.selectedObject = gameObject;
	}

	void OnDisable() { list.Remove(this); }

	void OnKey(KeyCode key)
	{
		if (!enabled || !gameObject.activeInHierarchy) return;
		GameObject go = null;
		switch (key)
		{
			case KeyCode.UpArrow: go = Pick(onUp, 0f, 1f); break;
			case KeyCode.DownArrow: go = Pick(onDown, 0f, -1f); break;
			case KeyCode.LeftArrow: go = Pick(onLeft, -1f, 0f); break;
			case KeyCode.RightArrow: go = Pick(onRight, 1f, 0f); break;
		}
		if (go != null) UICamera.selectedObject = go;
	}

	GameObject Pick(GameObject target, float dx, float dy)
	{
		if (target != null && target.activeInHierarchy) return target;
		Vector3 me = transform.position;
		GameObject best = null;
		float bestDistance = float.MaxValue;
		foreach (UIKeyNavigation nav in list)
		{
			if (nav == this || !nav.gameObject.activeInHierarchy) continue;
			Vector3 d = nav.transform.position - me;
			float distance = d.x * d.x + d.y * d.y;
			if (distance <= 0f || (d.x * dx + d.y * dy) / (float)System.Math.Sqrt(distance) < 0.707f) continue;
			if (distance < bestDistance)
			{
				bestDistance = distance;
				best = nav.gameObject;
			}
		}
		return best;
	}
}
