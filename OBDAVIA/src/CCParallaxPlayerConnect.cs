/*
 * Keeps EZParallax off until an alive player and the game camera exist, then wires them in,
 * initializes it and enables it. While enabled, vertical parallax runs at 0.1 within 10 units of
 * the camera's first recorded height and stops beyond that. Losing the player disables it, so the
 * next player found is wired in again.
 */
using UnityEngine;


[RequireComponent(typeof(EZParallax))]
public class CCParallaxPlayerConnect : MonoBehaviour
{

	private EZParallax parallax;
	private float cameraStartPositionY;
	
	void Start ()
	{
        parallax = GetComponent<EZParallax>();
		parallax.enabled = false;
		cameraStartPositionY = 0;
    }
	
	void Update ()
	{
		var player = CCGameManager.GetInstance().GetFirstAlivePlayer();
		var gameCameraObject = CCGameManager.GetInstance().gameCamera.gameObject;
	    if (player != null && gameCameraObject != null)
		{
			if (parallax.enabled)
			{
				// Zero means not yet recorded, so a camera at exactly y=0 is sampled again each
				// frame.
				if (cameraStartPositionY == 0)
				{
					cameraStartPositionY = gameCameraObject.transform.position.y;
				}
				// Compares magnitudes only, e.g. start 5 and current -5 give diff 0.
				var diff = Mathf.Abs(Mathf.Abs(cameraStartPositionY) - Mathf.Abs(gameCameraObject.transform.position.y));
				if (diff > 10)
				{
					parallax.m_parallaxSpeedScalarY = 0;
				}
				else
				{
					parallax.m_parallaxSpeedScalarY = 0.1f;
				}
			}
			else
			{
				parallax.AssignCamera(gameCameraObject, false);
				parallax.AssignPlayer(player.gameObject, false);
				parallax.m_parallaxSpeedScalarX = -0.1f;
				parallax.InitializeParallax();

				if (player.gameObject && gameCameraObject)
				{
					parallax.enabled = true;
				}
			}
		}
		else
		{
			if (parallax.enabled)
			{
				parallax.enabled = false;
			}
		}
	}
}
