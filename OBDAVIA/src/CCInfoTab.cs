/*
 * Drives one NGUI tab button: it swaps its selected and unselected sprites, turns clicks on or off
 * through its collider and button state, and passes open requests to the CCInfoTabManager above it
 * by tabID.
 */
using UnityEngine;

public class CCInfoTab : MonoBehaviour {
	public Sprite tabSelected;
	public Sprite tabUnselected;
	public TMPro.TextMeshPro tabLabel;
	[HideInInspector]
	public int tabID = 0;
	public bool isSelected = false;

	public void SetSelected() {
		GetComponent<UISprite>().spriteName = tabSelected.name;
		// The button's normal sprite changes too, so the tab keeps its new look after hover or
		// press ends.
		GetComponent<UIButton>().normalSprite = tabSelected.name;
		isSelected = true;
	}
	
	public void SetUnselected() {
		GetComponent<UISprite>().spriteName = tabUnselected.name;
		GetComponent<UIButton>().normalSprite = tabUnselected.name;
		isSelected = false;
	}

	public void SetEnabled() {
		gameObject.GetComponent<BoxCollider2D>().enabled = true;
		gameObject.GetComponent<UIButton>().SetState(UIButtonColor.State.Normal, false);
	}
	
	public void SetDisabled() {
		gameObject.GetComponent<BoxCollider2D>().enabled = false;
		gameObject.GetComponent<UIButton>().SetState(UIButtonColor.State.Disabled, false);
	}
	
	public void SetTabText(string text) {
		tabLabel.text = text;
	}

	public void OpenTab() {
		gameObject.GetComponentInParent<CCInfoTabManager>().SelectTab(tabID);
	}

	public bool IsEnabled() {
		// Unity's overloaded equality makes a destroyed tab equal null, so it reports disabled
		// instead of throwing.
		if(this == null) {
			return false;
		}
		return gameObject.GetComponent<BoxCollider2D>().enabled;
	}

}
