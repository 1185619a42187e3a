/*
 * Reuses ParticleSystem instances for one prefab name. Spawn pops an idle system and repositions
 * it, or instantiates one with looping and play-on-awake turned off. It then parents and activates
 * the system, starts a despawn timer and plays it. The timer coroutine waits for the system's main
 * duration, then deactivates the system, moves it under this pool and pushes it back on the stack.
 * DestroyChildren destroys only the systems waiting in the stack.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public class CCParticlePool : MonoBehaviour
{
	/// <summary>
	/// Idle systems, reused last-in first-out.
	/// </summary>
	private Stack<ParticleSystem> pool = new Stack<ParticleSystem>();

    public ParticleSystem Spawn(ParticleSystem prefab, Vector3 position, Quaternion rotation, Transform parent)
    {
        if (prefab == null)
        {
            Debug.LogWarning("The given ParticleSystem in null!");
            return null;
        }

        // The parent is set after positioning; world position is preserved.
        ParticleSystem particle = GetParticleSystem(prefab, position, rotation);
        particle.gameObject.transform.parent = parent;
        particle.gameObject.SetActive(true);

        // The coroutine runs up to its first yield right away, so the duration is read at this
        // moment.
        StartCoroutine(WaitThenDespawn(particle));

        // Without force Start() call particles renders just after the pool destroy the particle.
        particle.Play(true);

        return particle;
    }

    private ParticleSystem GetParticleSystem(ParticleSystem prefab, Vector3 position, Quaternion rotation)
    {
        if (pool.Count > 0)
        {
            ParticleSystem particle = pool.Pop();
            particle.gameObject.transform.position = position;
            particle.gameObject.transform.rotation = rotation;
            return particle;
        }

        return CreateParticleSystem(prefab, position, rotation);
    }

    private ParticleSystem CreateParticleSystem(ParticleSystem prefab, Vector3 position, Quaternion rotation)
    {
        ParticleSystem ps = InstantiateParticle(prefab, position, rotation);
        // Dropping the "(Clone)" suffix keeps the instance name equal to the prefab name.
        ps.gameObject.name = prefab.gameObject.name;
        return ps;
    }

    private ParticleSystem InstantiateParticle(ParticleSystem prefab, Vector3 position, Quaternion rotation)
    {
        // Instantiating a component clones its whole GameObject and returns the matching component
        // on the copy.
        ParticleSystem ps = Instantiate(prefab, position, rotation);
        // Set the particle looping mode to false.
        ps.loop = false;
        // Particle don't start with the Awake() call.
        ps.playOnAwake = false;
        return ps;
    }

    private IEnumerator WaitThenDespawn(ParticleSystem particle)
    {
        // The wait covers only the main duration in scaled time. For example, with a 1 s duration
        // and a 2 s particle lifetime, particles emitted at 0.9 s disappear at 1 s when the object
        // is deactivated.
        yield return new WaitForSeconds(particle.duration);
        Despawn(particle);
    }

    private void Despawn(ParticleSystem particle)
    {
        // The system reads as null if it was destroyed along with its spawn parent.
        if (particle == null)
        {
            Debug.Log("Particle is null. Maybe its parent was deleted or disabled! Try to change the parent.");
            return;
        }
        particle.gameObject.SetActive(false);
        // Reparenting under the pool keeps the idle system alive if the spawn parent is destroyed.
        particle.gameObject.transform.parent = gameObject.transform;

        pool.Push(particle);
    }

    // Clean Up
    /// <summary>
    /// Releases all the resources allocated by the instantiate methods.
    /// </summary>
    public void DestroyChildren()
    {
        while (pool.Count > 0)
        {
            Destroy(pool.Pop().gameObject);
        }
    }
}
