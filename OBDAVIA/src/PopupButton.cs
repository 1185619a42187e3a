using UnityEngine;

public class PopupButton : MonoBehaviour
{
    public GameObject popup;
    public GameObject windowContent;
    public GameObject buttonsPanel;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnButtonPress()
    {
        buttonsPanel.SetActive(false);
        popup.SetActive(true);
        windowContent.SetActive(true);
    }
}
