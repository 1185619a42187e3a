// Stands for what the overlays' Open and Close clips do beside their events: a Unity clip also animates whether
// objects are active. These show the overlay's buttons and tabs as it starts to open and hide them once it has
// closed, so that no key selects or clicks anything of a closed overlay.
using UnityEngine;

public class OverlayClipCurves : MonoBehaviour
{
	public GameObject[] shown;

	void BeforeOpeningOverlay() { foreach (GameObject go in shown) go.SetActive(true); }

	void AfterClosingOverlay() { foreach (GameObject go in shown) go.SetActive(false); }
}
