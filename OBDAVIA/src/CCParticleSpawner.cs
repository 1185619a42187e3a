using UnityEngine;

public class CCParticleSpawner : MonoBehaviour
{
    public ParticleSystem particle;
    public float interval = 1.0f;

	void OnEnable()
	{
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
