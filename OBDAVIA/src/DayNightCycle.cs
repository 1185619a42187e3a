/*
 * Slowly turns the sun about its local X axis and lets a remote trigger jump it to one of four
 * preset angles, at 0, 5, 10 and 15 degrees past its start. The trigger's label names the preset
 * that the next press will select.
 */
using UnityEngine;
using RemoteBrain;


public class DayNightCycle : MonoBehaviour
{
	#region MonoBehavior member variables

	private Quaternion[]	sunRotations;
	private int				timeOfDay;
	private int				nextTimeOfDay;

	#endregion


	#region MonoBehaviour

	private void Start()
	{
		sunRotations     = new Quaternion[4];
		sunRotations[0]  = transform.localRotation;
		sunRotations[1]  = transform.localRotation * Quaternion.Euler(5, 0, 0);
		sunRotations[2]  = transform.localRotation * Quaternion.Euler(10, 0, 0);
		sunRotations[3]  = transform.localRotation * Quaternion.Euler(15, 0, 0);
		timeOfDay        = 0;
		nextTimeOfDay    = 1;

		RemoteBrainServer.instance.AddRemoteTrigger("Time of Day " + nextTimeOfDay, UpdateTimeOfDay);
	}

	private void Update()
	{
		this.transform.localRotation *= Quaternion.Euler(Time.deltaTime * 0.05f, 0, 0);     
	}

	#endregion


	#region Public methods

	public void UpdateTimeOfDay()
	{
		timeOfDay     = nextTimeOfDay;
		// Cycles 1, 2, 3, 0; with four presets, 3 + 1 is not below 4, so it wraps to 0.
		nextTimeOfDay = (nextTimeOfDay + 1 < sunRotations.Length ? nextTimeOfDay + 1 : 0);

		RemoteBrainServer.instance.UpdateRemoteTrigger("Time of Day " + timeOfDay,
													   "Time of Day " + nextTimeOfDay,
													   UpdateTimeOfDay);

		transform.localRotation = sunRotations[timeOfDay];
	}

	#endregion
}
