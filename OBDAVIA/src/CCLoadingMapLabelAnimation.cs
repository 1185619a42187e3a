/*
 * Animates a "Loading Maps" label by cycling zero to three trailing dots, one step every 16
 * frames. OnEnable resets the text to no dots, but the counter keeps its old value.
 */
using UnityEngine;
using TMPro;

public class CCLoadingMapLabelAnimation : MonoBehaviour {

    public TextMeshPro loadingLabel;

    private int counter = 0;
    private int skipCounter = 0;

    private string label0 = "Loading Maps";
    private string label1 = "Loading Maps .";
    private string label2 = "Loading Maps ..";
    private string label3 = "Loading Maps ...";

    private int skip = 16;

    void OnEnable()
    {
        loadingLabel.text = label0;
    }

    // Update is called once per frame
    void Update()
    {
        skipCounter++;

        // At the 60 fps target set in TransitionManager, one step takes about a quarter second and
        // a full cycle of four steps takes 64 frames. The modulo wraps the counter from 3 back to
        // 0.
        if(skipCounter >= skip) {
            skipCounter = 0;         
            counter = (counter+1) % 4; 
            switch(counter) {
                case 0:
                    loadingLabel.text = label0; 
                    break;
                case 1:
                    loadingLabel.text = label1;
                    break;
                case 2:
                    loadingLabel.text = label2; 
                    break;
                case 3:
                    loadingLabel.text = label3; 
                    break;
            }
        }
    }
}
