/*
 * Each ChangeSprite call looks up the renderer again and assigns a sprite picked at random from
 * the array.
 */
using UnityEngine;

public class CCRandomSprite : MonoBehaviour {

	public Sprite[] sprites;

	private SpriteRenderer spriteRenderer;

	public void ChangeSprite()
	{
		spriteRenderer = GetComponent<SpriteRenderer>();
		if (spriteRenderer == null)
		{
			Debug.LogError("SpriteRenderer is null! GameObject: " + this.gameObject.name);
		}
		// The int overload excludes sprites.Length, so every index is in range.
		spriteRenderer.sprite = sprites[Random.Range(0, sprites.Length)];
	}

}
