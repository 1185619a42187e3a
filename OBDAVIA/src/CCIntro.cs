using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class CCIntro : MonoBehaviour {
    private string mainPath;
   
    private bool videoStarted;
    private bool downloadStarted;

	// Use this for initialization
	void Start () {
        #if UNITY_ANDROID
        Debug.Log("ANDROID START");
        #endif
        mainPath = null;
        videoStarted = false;
        downloadStarted = false;
	}
	
	// Update is called once per frame
	void Update () {
        if(mainPath != null && !videoStarted) {
            Debug.Log("START VIDEO");
            videoStarted = true;
            Handheld.PlayFullScreenMovie("Intro720p.mp4", Color.black, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.AspectFit);
            TransitionManager.GetInstance().LoadStartMenu();
        }

        if (GooglePlayDownloader.RunningOnAndroid())
	    {
	        var expPath = GooglePlayDownloader.GetExpansionFilePath();

	        if (expPath != null)
	        {
	            mainPath = (GooglePlayDownloader.GetMainOBBPath(expPath));

	            if (mainPath == null && ! downloadStarted)
	            {
                    Debug.Log("START DOWNLOAD");
                    downloadStarted = true;
	                GooglePlayDownloader.FetchOBB();
	            }
	        }
        }
	}
}
