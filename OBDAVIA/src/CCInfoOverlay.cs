/*
 * Runs an animated info overlay: Open and Close fire Animator triggers, and animation events call
 * the Before and After methods, which notify registered listeners, lock the foreground buttons and
 * track state. isOpen turns true when opening starts and false only when closing ends, while
 * isInAnimation blocks new requests until each animation finishes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CCInfoOverlay : MonoBehaviour
{
	#region public properties

	public AudioClip paperSound;
	public UIGrid forgroundButtonGrid;
	public bool blockClosing;
	
	#endregion

	#region private properties

	private List<CCInfoOverlayListener> overlayListenerList = new List<CCInfoOverlayListener>();
	private bool isInAnimation = false;
	private bool isOpen = false;
	private float delay = 0.1f;

	#endregion

	#region MonoBehaviour

	public void Start ()
	{
		// Snaps the overlay to its parent's origin at start.
		transform.localPosition = Vector3.zero;
	}

	#endregion

	#region public

	/// <summary>
	/// Duplicates are kept and each entry gets every callback; Remove drops one entry.
	/// </summary>
	public void RegisterListener (CCInfoOverlayListener listener)
	{
		overlayListenerList.Add (listener);
	}

	public void UnregisterListener (CCInfoOverlayListener listener)
	{
		overlayListenerList.Remove (listener);
	}

	public void Open ()
	{
		if (!isInAnimation && !isOpen) {
			GetComponent<Animator> ().SetTrigger ("Open");
		}
	}

	public void Close ()
	{
		if (!isInAnimation && isOpen && !blockClosing)
			GetComponent<Animator> ().SetTrigger ("Close");
	}

	#endregion

	#region called by animations

	public void PlayPaperSound ()
	{
		SoundManager.PlaySFX (paperSound);
	}

	public void BeforeOpeningOverlay ()
	{
		foreach (CCInfoOverlayListener listener in overlayListenerList) {
			listener.BeforeOpeningOverlay ();
		}
		DisableButtons ();
		isInAnimation = true;
		isOpen = true;
	}

	/// <summary>
	/// Buttons come back 0.1 seconds after opening ends, while closing re-enables them at once.
	/// </summary>
	public void AfterOpeningOverlay ()
	{
		isInAnimation = false;
		EnableButtonsWithDelay ();
		foreach (CCInfoOverlayListener listener in overlayListenerList) {
			listener.AfterOpeningOverlay ();
		}
	}

	public void BeforeClosingOverlay ()
	{
		foreach (CCInfoOverlayListener listener in overlayListenerList) {
			listener.BeforeClosingOverlay ();
		}
		DisableButtons ();
		isInAnimation = true;
	}

	public void AfterClosingOverlay ()
	{
		isOpen = false;
		isInAnimation = false;
		EnableButtons ();
		foreach (CCInfoOverlayListener listener in overlayListenerList) {
			listener.AfterClosingOverlay ();
		}
	}

	#endregion

	#region private

	private void DisableButtons ()
	{
		// Disables each button's BoxCollider2D and shows the button in the NGUI disabled state.
		foreach (UIButton button in forgroundButtonGrid.transform.GetComponentsInChildren<UIButton>()) {
			button.gameObject.GetComponent<BoxCollider2D> ().enabled = false;
			button.SetState (UIButtonColor.State.Disabled, false);
		}
	}

	private void EnableButtonsWithDelay ()
	{
		StartCoroutine (WaitDelayAndEnableButtons ());
	}

	private IEnumerator WaitDelayAndEnableButtons ()
	{
		// Uses scaled time, so a zero Time.timeScale keeps the buttons locked.
		yield return new WaitForSeconds (delay);
		EnableButtons ();
	}

	private void EnableButtons ()
	{
		foreach (UIButton button in forgroundButtonGrid.transform.GetComponentsInChildren<UIButton>()) {
			button.gameObject.GetComponent<BoxCollider2D> ().enabled = true;
			button.SetState (UIButtonColor.State.Normal, false);
		}
	}

	#endregion
}
