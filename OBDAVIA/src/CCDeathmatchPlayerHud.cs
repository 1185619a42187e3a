/*
 * Drives one player slot of the deathmatch HUD. On each unpaused frame it looks up the player
 * whose number equals playerIndex. If one is found, it shows that player's avatar and kill count;
 * if not, it shows a join prompt. An empty slot slides off screen six seconds later through Hide,
 * and slides back to its saved start position once a player appears.
 */
using UnityEngine;
using System;
using TMPro;
using Random = UnityEngine.Random;

public class CCDeathmatchPlayerHud : MonoBehaviour {
	public GameObject pressToJoin;
	public UI2DSprite avatar;
	public TextMeshPro kills;
	public int playerIndex;

	public CCPlayer player;

	int killCount = 0;
	bool hidden = false;
	Vector3 oldPosition;

	void Start() {
		oldPosition = transform.localPosition;
	}

	void Hide() {
		if(player == null) {
			hidden = true;
			Vector3 position = transform.localPosition;
			// Slots 1 and 3 move 100 local units to the right; every other slot moves 100 to the
			// left.
			if(playerIndex == 1 || playerIndex == 3) {
				position += Vector3.right * 100;
			} else {
				position -= Vector3.right * 100;
			}
			TweenPosition.Begin(gameObject, 0.3f, position).method = UITweener.Method.EaseOut;
		}
	}

	public void Show() {
		if(hidden && player != null) {
			TweenPosition.Begin(gameObject, 0.5f, oldPosition).method = UITweener.Method.BounceIn;
			hidden = false;
		}
	}

	void Update () {
		if(CCGameManager.GetInstance().paused) {
			// Pausing cancels a pending slide-out, so the six-second wait restarts after the
			// pause.
			if(IsInvoking("Hide")) {
				CancelInvoke("Hide");
			}
			return;
		}

		player = null;
		CCGameManager.GetInstance().playerList.ForEach(p => {
			if(p.number == playerIndex) {
				player = p;
			}
		});

		if(player != null) {
			Show();
			GetComponent<UIWidget>().alpha = 1;

			pressToJoin.SetActive(false);
			avatar.enabled = true;
			kills.enabled = true;
			kills.GetComponent<MeshRenderer>().enabled = true;
			
			avatar.sprite2D = player.playerSpine.skinData._HudAvatar;
			avatar.MakePixelPerfect();

			kills.text = player.kills.ToString();
			// Punches the label only when the count differs from the last frame's value, not on
			// every frame.
			if(killCount != player.kills) {
				killCount = player.kills;
				iTween.PunchScale(kills.gameObject, new Vector3(2, 2, 2), 1);
			}
		} else {
			if(!hidden) {
				pressToJoin.SetActive(true);
				avatar.enabled = false;
				kills.enabled = false;
				kills.GetComponent<MeshRenderer>().enabled = false;
				if(!IsInvoking("Hide")) {
					Invoke("Hide", 6);
				}
			}
		}
	}

}
