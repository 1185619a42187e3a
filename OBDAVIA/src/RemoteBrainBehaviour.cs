/*
 * Ties the shared remote server to this object's lifetime: it pumps the server's Update every
 * frame and destroys the server when this object is destroyed.
 */
using UnityEngine;
using RemoteBrain;


public class RemoteBrainBehaviour : MonoBehaviour
{
    #region MonoBehavior member variables

    private RemoteBrainServer mRemoteBrainServer;

    #endregion

    #region MonoBehaviour methods

    // Use this for initialization
    void Start ()
    {
        mRemoteBrainServer = RemoteBrainServer.instance;
    }

    // Update is called once per frame
    void Update ()
    {
        mRemoteBrainServer.Update();
    }

    void OnDestroy()
    {
        RemoteBrainServer.Destroy();
    }

    #endregion
}
