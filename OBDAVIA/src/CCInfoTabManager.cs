/*
 * Creates tab buttons at start for each configured entry suited to the current device, and places
 * them in an NGUI grid. It then keeps one tab selected with its content shown. SelectTab hides the
 * content of every visible tab before it shows the chosen one. Left and right stepping find the
 * selected tab by scanning and move to the nearest tab shown on this device only when it is
 * enabled. Opening the overlay always selects a tab first.
 */
using UnityEngine;

public class CCInfoTabManager: MonoBehaviour, CCGUIInputListener {

    public CCInfoOverlay infoOverlay;

    public UIGrid tabItemGrid;
    public GameObject tabItemPrefab;

    public CCInfoFullTab[] fullTab;

    void Start () {
        CustomInputCamera.RegisterGUIInputListener(this);
        for (int i = 0; i < fullTab.Length; i++) {
            if (isVisibleOnActiveDevice(fullTab[i].showIn)) {
                GameObject go = NGUITools.AddChild(tabItemGrid.gameObject, tabItemPrefab);
                fullTab[i].tab = go.GetComponent<CCInfoTab>();
                fullTab[i].tab.SetTabText(fullTab[i].tabText);
                // The array index doubles as the tab ID, so FindSelectedTab's result can be passed
                // straight back to SelectTab.
                fullTab[i].tab.tabID = i;    
            }
        }   
        tabItemGrid.Reposition();
    }

    private bool isVisibleOnActiveDevice(CCInfoTabEnum showIn) {
        bool isMobile = Application.isMobilePlatform;
        // ALL matches every platform; MOBILE and CONSOLE split on Application.isMobilePlatform.
        return (showIn == CCInfoTabEnum.ALL)
            || (showIn == CCInfoTabEnum.MOBILE && isMobile)
            || (showIn == CCInfoTabEnum.CONSOLE && !isMobile);
    }

    private void UnselectedAllTabs() {
        for (int i=0; i < fullTab.Length; i++) {
            // Entries hidden on this device never received a tab component in Start, so they are
            // skipped here.
            if (isVisibleOnActiveDevice(fullTab[i].showIn)) {
                fullTab[i].tab.SetUnselected();
                fullTab[i].tabContent.gameObject.SetActive(false);
            }
        }
    }

    public void SelectTab(int tabID) {
        this.UnselectedAllTabs();
        // An ID at or past the array end falls back to tab 0; with three tabs, SelectTab(5)
        // selects tab 0.
        if (tabID < fullTab.Length) {
            fullTab[tabID].tab.SetSelected();
            fullTab[tabID].tabContent.gameObject.SetActive(true);
        } else {
            Debug.LogError("Tab with the ID " + tabID + " not exists. Tab 0 will be selected.");
            fullTab[0].tab.SetSelected();
            fullTab[0].tabContent.gameObject.SetActive(true);
        }
    }

    public void EnableTabs() {
        foreach (CCInfoFullTab fullTab in fullTab) {
            if (fullTab != null && fullTab.tab != null ) {
                fullTab.tab.SetEnabled();
            }
        }
    }

    public void DisableTabs() {
        foreach (CCInfoFullTab fullTab in fullTab) {
            if (fullTab != null && fullTab.tab != null) {
                fullTab.tab.SetDisabled();
            }
        }
    }

    public void OpenOverlayWithFirstTab() {
        this.OpenOverlayWithTab(0);
    }

    public void OpenOverlayWithSecondTab() {
        this.OpenOverlayWithTab(1);
    }

    public void OpenOverlayWithTab(int tabID) {
        this.SelectTab(tabID);
        infoOverlay.Open();
    }

    public void CloseOverlay() {
        if (infoOverlay != null) {
            infoOverlay.Close();
        }
    }


    public void SelectTabLeft() {
        int selectedTabID = this.FindSelectedTab();
        if (selectedTabID == -1) {
            return;
        }
        int selectedNextTabID = selectedTabID-1;
        // Entries hidden on this device have no tab and are skipped.
        while (selectedNextTabID >= 0 && fullTab[selectedNextTabID].tab == null) {
            selectedNextTabID--;
        }
        // There is no wrap-around: stepping left from tab 0 does nothing.
        if (selectedNextTabID < 0) {
            return;
        }
        if (fullTab[selectedNextTabID].tab.IsEnabled() == true) {   
            this.SelectTab(selectedNextTabID);
        }
    }

    public void SelectTabRight() {
        int selectedTabID = this.FindSelectedTab();  
        if (selectedTabID == -1) {
            return;
        }
        int selectedNextTabID = selectedTabID+1;
        while (selectedNextTabID < fullTab.Length && fullTab[selectedNextTabID].tab == null) {
            selectedNextTabID++;
        }

        if (selectedNextTabID >= fullTab.Length) {
            return;
        }
        if (fullTab[selectedNextTabID].tab.IsEnabled() == true) {   
            this.SelectTab(selectedNextTabID);
        }
    }

    /// <summary>
    /// Returns the tabID of the first selected tab in array order, or -1 when none is selected.
    /// </summary>
    private int FindSelectedTab() {
        foreach (CCInfoFullTab tab in fullTab) {
            if (tab.tab != null && tab.tab.isSelected) {
                return tab.tab.tabID;
            }
        }
        return -1;
    }

}
