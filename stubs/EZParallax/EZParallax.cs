// Stand-in for the EZParallax plug-in's EZParallax: keeps the camera, player and speed scalars it is
// given; no background layer is moved.
using UnityEngine;

public class EZParallax : MonoBehaviour
{
	public float m_parallaxSpeedScalarX = 1f;
	public float m_parallaxSpeedScalarY = 1f;
	GameObject m_camera;
	GameObject m_player;
	bool m_initialized;

	public void AssignCamera(GameObject camera, bool reinitialize)
	{
		m_camera = camera;
		if (reinitialize) InitializeParallax();
	}

	public void AssignPlayer(GameObject player, bool reinitialize)
	{
		m_player = player;
		if (reinitialize) InitializeParallax();
	}

	public void InitializeParallax() { m_initialized = true; }
}
