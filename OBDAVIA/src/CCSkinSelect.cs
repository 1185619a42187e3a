/*
 * Builds one player's skin carousel and moves through it on that player's up and down input. On
 * enable it shows a placeholder when the player does not exist. Otherwise it registers as that
 * player's input listener and schedules FillGrid once. FillGrid creates one item per skin and
 * centers on the saved one. ChangeSkin keeps currentActiveSkin within the skins array and centers
 * the grid child at that index, which is how the choice reaches CCSkinGrid and the player.
 */
using UnityEngine;

public class CCSkinSelect : MonoBehaviour, CCPlayerInputListener
{
	public UIScrollView scrollView;
	public UIGrid grid;	
	public int playerIndex;
	private CCPlayer player;
	public CCSkinItem skinItem;
	public UI2DSprite placeHolderSkin;
	private bool gridFilled = false;
	private int currentActiveSkin = 0;

	private void OnEnable()
	{
		if(CCGameManager.GetInstance().playerList.Count <= playerIndex) {
			scrollView.enabled = false;	
			placeHolderSkin.enabled = true;
		} else {
			player = CCGameManager.GetInstance().playerList[playerIndex];
			player.GetComponent<CCPlayerController>().RegisterInputListener(this);
			scrollView.enabled = true;
			placeHolderSkin.enabled = false;
			if(!gridFilled) {
				// FillGrid runs a tenth of a second later, not inside OnEnable; gridFilled stops
				// later enables from adding a second set of items.
				Invoke("FillGrid", 0.1f);
			}
		}
	}
	
	public CCPlayer GetPlayer() {
		return player;
	}
	
	public void FillGrid()
	{
		string name = CCDataManager.LoadSkinForPlayer(playerIndex);
		Transform savedSkinItem = null;

		//Get data of available and achieved skins
		CCSkinData[] skins = CCSkinManager.Instance._Skins;
		grid.enabled = true;

		if (skins != null)
		{
			for (int i = 0; i < skins.Length; i++)
			{
				CCSkinData skin = skins[i];
				//Every skin ... get new object with skin item prefab
				GameObject newItem = NGUITools.AddChild(grid.gameObject, skinItem.gameObject);
				//Give the new object all the needed settings =)
				CCSkinItem item = newItem.GetComponent<CCSkinItem>();
				item._PlayerIndex = playerIndex;
				item._CenterOnChild = grid.GetComponent<UICenterOnChild>();
				item._SkinData = skin;

				if(name == skin._Name) {
					savedSkinItem = newItem.transform;
					// Remembering the index lets ChangeSkin step from the saved skin rather than
					// from the first.
					currentActiveSkin = i;
				}
			}
		}
		
		//grid resize
		grid.Reposition();
		gridFilled = true;
		if(savedSkinItem != null) {
			scrollView.centerOnChild.CenterOn(savedSkinItem);
		}
	}

	public void ChangeSkin(bool next) {
		if(base.gameObject.transform.parent.gameObject.activeSelf) {
			CCSkinData[] skins = CCSkinManager.Instance._Skins;
			if(next) {
				if(currentActiveSkin + 1 < skins.Length) {
					currentActiveSkin++;
				}
			} else {
				if(currentActiveSkin > 0) {
					currentActiveSkin--;
				}
			}
			
			// This relies on the grid's children being in the same order as the skins array, as
			// FillGrid creates them.
			Transform activeSkinItem = grid.GetChild(currentActiveSkin);
			if(activeSkinItem != null && scrollView != null) {
				scrollView.centerOnChild.CenterOn(activeSkinItem);
			}
		}
	}

	public void Up() {
		ChangeSkin(false);
	}
	
	public void Down() {
		ChangeSkin(true);
	}

	public void UpWasPressed(CCPlayer player) {
		if(player.Equals(this.player)) {
			Up();
		} else {
			Debug.LogError("UpWasPressed Player not equals");
		}
	}
	
	public void DownWasPressed(CCPlayer player) {
		if(player.Equals(this.player)) {
			Down();
		} else {
			Debug.LogError("UpWasPressed Player not equals");
		}
	}
}
