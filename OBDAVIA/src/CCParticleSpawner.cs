using UnityEngine;

public class CCParticleSpawner : MonoBehaviour
{
    public ParticleSystem particle;
    public float interval = 1.0f;

	private bool started;

	void Start()
	{
	    started = true;
	    OnEnable();
	}

	// A spawner switched off before it ever ran waits for its Start; one switched on again spawns again.
	void OnEnable()
	{
	    if (started)
	        InvokeRepeating("Spawn", 0.0f, interval);
	}

    public void Spawn()
    {
        CCGameManager.GetInstance().poolManager.Spawn(particle, transform.position, Quaternion.identity);
    }

    public void OnDestroy()
    {
        CancelInvoke("Spawn");
    }

    void OnDisable()
    {
        CancelInvoke("Spawn");
    }
}
