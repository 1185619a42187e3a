// Stand-ins for NGUI's UIButtonColor and UIButton: a button keeps its state (normal, hover, pressed,
// disabled) and shows the matching sprite name on its UISprite; OnClick (the message Unity sends on a
// click) runs the onClick delegates while the button is enabled, with UIButton.current set.
using System.Collections.Generic;
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
	public enum State { Normal, Hover, Pressed, Disabled }

	State mState = State.Normal;

	public State state { get { return mState; } }

	public virtual bool isEnabled { get { return enabled; } set { enabled = value; } }

	public virtual void SetState(State state, bool instant) { mState = state; }

	// Selection by keys or pad shows the hover state; deselection the normal one.
	protected virtual void OnSelect(bool isSelected)
	{
		if (isEnabled && (!isSelected || UICamera.currentScheme == UICamera.ControlScheme.Controller))
			SetState(isSelected ? State.Hover : State.Normal, false);
	}
}

public class UIButton : UIButtonColor
{
	public static UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();

	[SerializeField] string mNormalSprite;
	public string hoverSprite;
	public string pressedSprite;
	public string disabledSprite;

	// A button whose collider is turned off takes no clicks.
	public override bool isEnabled
	{
		get
		{
			if (!enabled) return false;
			Collider2D c = GetComponent<Collider2D>();
			return c == null || c.enabled;
		}
		set
		{
			if (isEnabled == value) return;
			Collider2D c = GetComponent<Collider2D>();
			if (c != null) c.enabled = value;
			else enabled = value;
			SetState(value ? State.Normal : State.Disabled, false);
		}
	}

	public string normalSprite
	{
		get { return mNormalSprite; }
		set
		{
			mNormalSprite = value;
			if (state == State.Normal) SetSprite(value);
		}
	}

	public override void SetState(State state, bool instant)
	{
		base.SetState(state, instant);
		string sprite = state == State.Hover ? hoverSprite : state == State.Pressed ? pressedSprite : state == State.Disabled ? disabledSprite : null;
		SetSprite(string.IsNullOrEmpty(sprite) ? mNormalSprite : sprite);
	}

	void SetSprite(string sprite)
	{
		UISprite target = GetComponent<UISprite>();
		if (target != null && !string.IsNullOrEmpty(sprite)) target.spriteName = sprite;
	}

	public virtual void OnClick()
	{
		if (current != null || !isEnabled) return;
		current = this;
		try { EventDelegate.Execute(onClick); }
		finally { current = null; }
	}
}
