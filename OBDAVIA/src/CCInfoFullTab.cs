/*
 * Inspector data for one tab: platform filter, caption, content panel and tab.
 */
using UnityEngine;

[System.Serializable]
public class CCInfoFullTab {
	public CCInfoTabEnum showIn;
	public string tabText;
	public UIPanel tabContent;
	[HideInInspector]
	public CCInfoTab tab;
}
