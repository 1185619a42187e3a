/*
 * Quits the application when Escape is pressed, checked every frame.
 */
using UnityEngine;


public class ExitOnBack : MonoBehaviour 
{


	#region MonoBehaviour functions
	void Start () 
	{
	
	}
	

	void Update () 
	{
		if (Input.GetKeyDown(KeyCode.Escape)) 
		{
		  	Application.Quit();
		}
	}

	#endregion
}
