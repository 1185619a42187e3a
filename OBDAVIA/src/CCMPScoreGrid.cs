/*
 * On each enable, it empties the UIGrid and refills it with one template row per player in
 * SortedPlayersByKills order, numbered from 1, then repositions it.
 */
#pragma warning disable 649

using TMPro;
using UnityEngine;


[RequireComponent(typeof(UIGrid))]
public class CCMPScoreGrid : MonoBehaviour {

    public CCMPScoreItem template;
    private UIGrid grid;

    void OnEnable()
    {
        grid = GetComponent<UIGrid>();

        // Walks from the last child down, so each destroyed row leaves the indices still to visit
        // valid.
        for (int i = grid.GetChildList().Count; i > 0; i--)
        {

            GameObject child = grid.GetChild(i - 1).gameObject;
            child.transform.parent = null;
            DestroyImmediate(child);
        }

        int placing = 1;
        CCGameManager.GetInstance().SortedPlayersByKills().ForEach(player =>
        {
            GameObject newItem = NGUITools.AddChild(gameObject, template.gameObject);
            newItem.GetComponent<CCMPScoreItem>().SetPlayer(player, placing);
            placing++;
        });

        grid.Reposition();
    }


}
