/*
 * Every frame, swaps the prompt sprite to match the first player's input device by name. No
 * player, or a name containing "Keyboard", shows keyboard; "Touch" shows touch; anything else
 * shows controller.
 */
using System;
using System.Linq;
using UnityEngine;


[RequireComponent(typeof(SpriteRenderer))]
public class CCSpritePerDevice : MonoBehaviour
{
	public Sprite keyboard;
	public Sprite touch;
	public Sprite controller;

	void Update ()
	{
		var player = CCGameManager.GetInstance().GetFirstPlayer();
		// Keyboard is tested first, so a name containing both words picks keyboard; Contains is
		// case-sensitive.
		if (player == null || player.inputDevice.Name.Contains("Keyboard"))
		{
			GetComponent<SpriteRenderer>().sprite = keyboard;
		}
		else
		{
			if (player.inputDevice.Name.Contains("Touch"))
			{
				GetComponent<SpriteRenderer>().sprite = touch;
			}
			else
			{
				GetComponent<SpriteRenderer>().sprite = controller;
			}
		}
	}

}
