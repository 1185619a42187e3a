/*
 * Shows a small draggable window that reads Connected in green or Disconnected in red, depending
 * on whether the remote server reports a client. Update samples the state each frame, and OnGUI
 * draws it, with DoMyWindow filling the window body.
 */
using UnityEngine;
using RemoteBrain;


public class ConnectionIndicator : MonoBehaviour
{
    #region MonoBehavior member variables

    public Rect         mStartRect;
    private GUIStyle    mStyle;
    private bool        mClientConnected;

    #endregion

    #region MonoBehaviour methods

    private void Start()
    {
        // Set inital GUI area
        mStartRect = new Rect(100, 10, 100, 50);
    }

    private void Update()
    {
        RemoteBrainServer   rbs     = RemoteBrainServer.instance;
        // A missing server instance counts as disconnected.
        mClientConnected            = rbs != null ? rbs.Connected : false;
    }

    private void OnGUI()
    {
        // Initialize label style
        if (mStyle == null)
        {
            mStyle              = new GUIStyle(GUI.skin.label);
            mStyle.normal.textColor = Color.white;
            mStyle.alignment    = TextAnchor.MiddleCenter;
        }

        GUI.color   = mClientConnected ? Color.green : Color.red;
        // Storing the returned rectangle keeps the position the user dragged the window to.
        mStartRect  = GUI.Window (1, mStartRect, DoMyWindow, "");
    }

    private void DoMyWindow(int windowID) 
    {
        GUI.Label(new Rect(0, 0, mStartRect.width, mStartRect.height), mClientConnected ? "Connected" : "Disconnected", mStyle);
        GUI.DragWindow(new Rect(0, 0, Screen.width, Screen.height));
    }

    #endregion
}
