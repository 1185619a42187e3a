/*
 * Scrolls the shared material's main texture horizontally over time and restores the saved offset
 * when disabled.
 */
using UnityEngine;

public class CCParallax : MonoBehaviour {

	public float scrollSpeed;
	Vector2 savedOffset;

	void Start () {
		savedOffset = GetComponent<Renderer>().sharedMaterial.GetTextureOffset("_MainTex");
	}
	
	void Update () {
		// Wraps to 0–1. For example, speed 0.1 after 12 seconds gives 0.2.
		float y = Mathf.Repeat(Time.time * scrollSpeed, 1);
		Vector2 offset = new Vector2(y, savedOffset.y);
		GetComponent<Renderer>().sharedMaterial.SetTextureOffset("_MainTex", offset);
	}

	void OnDisable() {
		GetComponent<Renderer>().sharedMaterial.SetTextureOffset("_MainTex", savedOffset);
	}
}
