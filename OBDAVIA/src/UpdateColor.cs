/*
 * Makes a renderer's material colour pulse between two colours, starting at the initial one.
 */
using UnityEngine;


public class UpdateColor : MonoBehaviour
{
	#region Member variables

	public Color	initialColor;
	public Color	targetColor;
	public float	colorLerpSpeed;

	private float	prevLerp;
	private Renderer goRenderer;

	#endregion


	#region MonoBehaviour methods

	private void Start()
	{
		goRenderer = GetComponent<Renderer>();
		goRenderer.material.color = initialColor;
		prevLerp = 0;
	}

	private void Update()
	{
		prevLerp += colorLerpSpeed * Time.deltaTime;
		float currentLerp = Mathf.Sin(prevLerp);
		// Squaring the sine keeps the blend between 0 and 1; at speed 1 it reaches targetColor
		// after about 1.57 seconds.
		goRenderer.material.color = Color.Lerp(initialColor, targetColor, currentLerp * currentLerp);
	}

	#endregion
}
