/*
 * Spawns copies of a resource-loaded prefab through poolManager, at this map object's position, on
 * a fixed-step timer. The point starts deactivated, turns on after spawnStartDelay, and a trigger
 * flips it on or off. Each spawn gets a CCSpawnedObject marker pointing back here and is counted
 * in spawnedChildren. Spawning and the timer both halt while that count is at spawnMax, and
 * removeChild lowers the count again. With spawnRepeat above zero, the point switches itself off
 * after that many spawns.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CCSpawnPoint : CCObject
{
    [CCMapProperty(true)] public float spawnDelay = 1.0f;
    [CCMapProperty(true)] public int spawnRepeat = -1;
    [CCMapProperty(true)] public int spawnMax = 1;
    [CCMapProperty(true)] public string spawnObject;
    [CCMapProperty(true)] public float spawnStartDelay = 0f;

    public ParticleSystem spawnParticleEffect;
    public AudioClip spawnSFX;
    float timeSinceLastSpawn = 0f;
    List<CCSpawnedObject> spawnedChildren = new List<CCSpawnedObject>();
    CCObject prefab;
    private int iteration;

    public override void SetupCompleted () {
        base.SetupCompleted();
		createComponentPauser ();
    }

    public override void CCStart () {
        base.CCStart ();
		deactivated = true;
		Invoke ("Activate", spawnStartDelay);
    }

	public void Activate() {
		deactivated = false;
		// Starting at spawnDelay means the next fixed step pushes the timer past it; with
		// spawnDelay 1 and a 0.02 step, the second step after activation spawns.
		timeSinceLastSpawn = spawnDelay;
	}

	void createComponentPauser () {
		DisableComponentOnPause pauser = gameObject.AddComponent<DisableComponentOnPause> ();
		pauser.component = this;
	}

	public override bool IgnoreMapPropertyWarnings (string field) {
        return true;
    }

    public override void TriggerImpl () {
        deactivated = !deactivated;
    }

    public override void CCFixedUpdate()
    {

        base.CCFixedUpdate();
        if (!deactivated)
        {
            if (timeSinceLastSpawn > spawnDelay && hasSpawnCapacity())
            {
                Spawn();
            }
            if (hasSpawnCapacity())
            {
                // The timer only advances while below capacity, so a spawner that filled up on its
                // last spawn waits a whole spawnDelay after a slot frees.
                timeSinceLastSpawn += Time.fixedDeltaTime;
            }
        }
    }

    public void Spawn() {
		iteration++;
        Play3dAudio(spawnSFX, false);
        if (prefab == null) {
            prefab = (CCResources.Load(spawnObject) as GameObject).GetComponent<CCObject>();
        }
        CCObject spawned = poolManager.Spawn(prefab) as CCObject;
        markChildAsSpawnedObject(spawned);
        // The spawner-only keys are stripped from a copy of the properties, so the spawned object
        // is set up with the rest of this object's map properties, position and size.
        Hashtable properties = this.properties.Clone() as Hashtable;
        properties.Remove ("spawnObject");
        properties.Remove ("spawnDelay");
        properties.Remove ("spawnRepeat");
        properties.Remove ("spawnMax");
        properties.Remove ("spawnStartDelay");
        spawned.Setup (position, size, properties, tileSize, type);
		timeSinceLastSpawn = 0;
		if (spawnRepeat > 0 && iteration >= spawnRepeat) {
			deactivated = true;
		}
    }

    private bool hasSpawnCapacity()
    {
        // A spawnMax of -1 means no limit.
        if (spawnMax == -1)
        {
            return true;
        }
        else
        {
            return spawnedChildren.Count < spawnMax;
        }
    }

    private void markChildAsSpawnedObject(CCObject spawned)
    {
        CCSpawnedObject spawnedObject = spawned.gameObject.AddComponent<CCSpawnedObject>();
        spawnedObject.spawnedBy = this;
        spawnedChildren.Add(spawnedObject);
    }

    public void removeChild(CCSpawnedObject child)
    {
        spawnedChildren.Remove(child);
    }

}

public class CCSpawnedObject : MonoBehaviour
{
    public CCSpawnPoint spawnedBy;
}
