/*
 * Every frame, activates each target when the game manager's current mode equals gameMode and
 * deactivates it otherwise.
 */
using UnityEngine;

public class CCEnableOnGameMode : MonoBehaviour
{
    public CCGameManager.GameMode gameMode;
    public GameObject[] targets;

    void Update()
    {
        var act = CCGameManager.GetInstance().gameMode == gameMode;
        foreach (GameObject target in targets)
        {
            target.SetActive(act);
        }
    }
}
