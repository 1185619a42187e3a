/*
 * Told by CustomInputCamera when the back or tab keys are pressed.
 */
public interface CCGUIInputListener {
	void CloseOverlay();
	void SelectTabLeft();
	void SelectTabRight();
}
