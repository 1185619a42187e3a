/*
 * One entry in a skin carousel: it shows the skin, or a lock with a diamond counter, and applies
 * an unlocked skin to its player.
 */
using UnityEngine;

[RequireComponent(typeof(UIButton))]
[RequireComponent(typeof(UI2DSprite))]
public class CCSkinItem : MonoBehaviour 
{
	public UIDragScrollView _DragScrollView;
	public UICenterOnChild _CenterOnChild;
	public int _PlayerIndex;
	public CCSkinData _SkinData;
	public UILabel _Diamonds;
	public UI2DSprite _DiamondContainer;

	public void Start()
	{
		if (_SkinData != null)
		{
			if(!_SkinData._Locked)
			{
				GetComponent<UI2DSprite>().sprite2D = _SkinData._Sprite;
				_Diamonds.enabled = false;
				_DiamondContainer.enabled = false;	
			}else{
				GetComponent<UI2DSprite>().sprite2D = CCSkinManager.Instance._LockedSkin;
				_DiamondContainer.enabled = true;
				_Diamonds.enabled = true;	
			
				int collectedDiamonds = CCLevelManagerData.GetCollectedDiamondCount();
				// D2 pads both numbers to two digits, so 7 collected of 20 shows as 07/20.
				_Diamonds.text = string.Format("{0:D2}/{1:D2}",collectedDiamonds,_SkinData._Diamonds);
			}
		}
	}

	public void SelectSkin()
	{

		// Locked skins are never applied, and a missing player at this index leaves the skin
		// unapplied.
		if(!_SkinData._Locked)
		{
			//find Player adequate to the index
			CCGameManager gameManager = CCGameManager.GetInstance();
			if(gameManager.playerList.Count > _PlayerIndex)
				gameManager.playerList[_PlayerIndex].playerSpine.SetSkin(_SkinData);
		}
	}
}
