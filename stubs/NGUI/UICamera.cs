// Stand-in for NGUI's UICamera: holds the selected object (telling the old and the new one through
// OnSelect), the current control scheme, and once per frame calls the onCustomInput hook the game sets.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public enum ControlScheme { Mouse, Touch, Controller }

	public delegate void OnCustomInput();

	public static OnCustomInput onCustomInput;
	public static ControlScheme currentScheme = ControlScheme.Mouse;

	static readonly List<UICamera> list = new List<UICamera>();
	static GameObject mSelected;

	public static GameObject selectedObject
	{
		get { return mSelected; }
		set
		{
			if (mSelected == value) return;
			GameObject old = mSelected;
			mSelected = value;
			if (old != null) old.SendMessage("OnSelect", false, SendMessageOptions.DontRequireReceiver);
			if (value != null) value.SendMessage("OnSelect", true, SendMessageOptions.DontRequireReceiver);
		}
	}

	void OnEnable() { list.Add(this); }

	void OnDisable() { list.Remove(this); }

	// Only the first enabled camera handles input, so the hook runs once per frame.
	void Update()
	{
		if (list.Count > 0 && list[0] == this && onCustomInput != null) onCustomInput();
	}
}
