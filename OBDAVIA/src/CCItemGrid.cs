/*
 * Keeps an NGUI grid of key icons in step with key counts, with one child per key type named after
 * that type. UpdateItem finds a child by that name and either relabels it or removes it at zero.
 * It creates a child through AddItem when a positive count has none yet, and every change ends
 * with a grid Reposition.
 */
using UnityEngine;

public class CCItemGrid : MonoBehaviour {

	public GameObject itemGrid;
	public GameObject itemKeyStoneagePrefab;
	public GameObject itemKeyPiratesPrefab;
	public GameObject itemKeyFuturePrefab;

	public void AddItem(CCKey.KeyType keyType) {
		switch(keyType) {
		case CCKey.KeyType.Stoneage: 
			GameObject stoneageItem = NGUITools.AddChild(itemGrid, itemKeyStoneagePrefab);
			stoneageItem.name = keyType.ToString();
			break; 
		case CCKey.KeyType.Pirates: 
			GameObject pirateItem = NGUITools.AddChild(itemGrid, itemKeyPiratesPrefab);
			pirateItem.name = keyType.ToString();			
			break; 
		case CCKey.KeyType.Future:
			GameObject futureItem = NGUITools.AddChild(itemGrid, itemKeyFuturePrefab);
			futureItem.name = keyType.ToString();			
			break; 
		}
		itemGrid.GetComponent<UIGrid>().Reposition();
	}

	public void UpdateItem(CCKey.KeyType keyType, int keyCount) {
		UIGrid grid = itemGrid.GetComponent<UIGrid>();
		GameObject key = null;
		foreach(Transform child in grid.GetChildList()) {
			if(child.gameObject.name.Equals(keyType.ToString())) {
				key = child.gameObject;
				if(keyCount == 0) {
					// Detaching first takes the item out of the grid's child list before
					// Reposition lays out the rest.
					key.transform.parent = null;
					DestroyImmediate(key);
					grid.Reposition();
				} else {
					key.transform.FindChild("Label").gameObject.GetComponent<UILabel>().text = "x " + (keyCount);
				}
				break;
			}
		}
		if(keyCount > 0 && key == null) {
			AddItem(keyType);
		}
	}

	public void ClearGrid() {
		UIGrid grid = itemGrid.GetComponent<UIGrid>();
		// Walking from the last child down keeps the remaining indices valid while children are
		// removed.
		for(int i = grid.GetChildList().Count; i > 0; i--) {
			GameObject child = grid.GetChild(i-1).gameObject;
			child.transform.parent = null; //Delete the object immediate don't work correct
			DestroyImmediate(child);
		}
		grid.Reposition();
	}



}
