/*
 * Told by CCInfoOverlay before and after it opens and closes.
 */
public interface CCInfoOverlayListener {
	void BeforeOpeningOverlay();
	void AfterOpeningOverlay();
	void BeforeClosingOverlay();
	void AfterClosingOverlay();
}
