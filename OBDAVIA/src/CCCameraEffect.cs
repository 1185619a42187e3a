/*
 * A map object that, when triggered, calls the method named by its effect property; shake jiggles
 * the game camera sideways for one second.
 */
using UnityEngine;

public class CCCameraEffect : CCObject 
{
	[CCMapProperty(true)]
	public string effect;

    public override void SetupCompleted()
    {
        base.SetupCompleted();
    }
	
    public override void Trigger()
    {
        base.Trigger();
		
		Invoke(effect, 0f);
    }

    public void shake() {
		Debug.Log ("shake");
		Camera cam = CCGameManager.GetInstance().gameCamera;
		iTween.ShakePosition(cam.gameObject, iTween.Hash("x", 0.3f, "time", 1f));
    }
}
