/*
 * Routes spawn and despawn requests for particle systems, audio clips and pool objects to per-name
 * pools that are created the first time each name is asked for. Start builds four containers from
 * the defaultParent template: one default parent for each kind and one holder for the pools. Start
 * must therefore run before any Spawn call. A pool key is the asset or instance name with
 * "(Clone)" removed and a suffix appended. CleanUpPools destroys the idle items inside every pool,
 * but keeps the pools and their dictionary entries.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public class CCPoolManager : MonoBehaviour
{
	/// <summary>
	/// The template is instantiated four times in Start; only the copies are used as containers.
	/// </summary>
	public GameObject defaultParent;
    private GameObject defaultParentParticleSystem; // inside defaultParent
    private GameObject defaultParentAudioClip; // inside defaultParent
    private GameObject defaultParentPoolObject; // inside defaultParent

    public CCObjectPool objectPoolPrefab;
    public CCParticlePool particlePoolPrefab;
    public CCAudioPool audioPoolPrefab;

    private GameObject poolsParent; //inside the Pool Manager GO
    /// <summary>
    /// Keys are normalized names, so prefabs that share a name share one pool.
    /// </summary>
    private Dictionary<string, CCObjectPool> objectPools = new Dictionary<string, CCObjectPool>();
    private Dictionary<string, CCParticlePool> particlePools = new Dictionary<string, CCParticlePool>();
    private Dictionary<string, CCAudioPool> audioPools = new Dictionary<string, CCAudioPool>();

    /// <summary>
    /// With the default "-Pool", both "Spark" and "Spark(Clone)" map to "Spark-Pool".
    /// </summary>
    public string objectPoolNameSuffix = "-Pool";
    public string ParticlePoolNameSuffix = "-Pool";
    public string AudioPoolNameSuffix = "-Pool";
    public string unityCloneSufix = "(Clone)";

    public void Start()
    {
        defaultParentParticleSystem = Instantiate(defaultParent);
        defaultParentParticleSystem.transform.parent = gameObject.transform;
        defaultParentParticleSystem.name = "defaultParentParticleSystem";

        defaultParentAudioClip = Instantiate(defaultParent);
        defaultParentAudioClip.transform.parent = gameObject.transform;
        defaultParentAudioClip.name = "defaultParentAudioClip";

        defaultParentPoolObject = Instantiate(defaultParent);
        defaultParentPoolObject.transform.parent = gameObject.transform;
        defaultParentPoolObject.name = "defaultParentPoolObject";

        poolsParent = Instantiate(defaultParent);
        poolsParent.transform.parent = gameObject.transform;
        poolsParent.name = "poolsParent";
    }

    /// <summary>
    /// Lists only direct children of the default pool-object container, so objects spawned under
    /// another parent are not included. An entry is null if a child has no CCObject.
    /// </summary>
    public List<CCObject> getActivePoolObjects()
    {
        List<CCObject> children = new List<CCObject>();
        foreach (Transform tf in defaultParentPoolObject.transform)
        {
            children.Add(tf.gameObject.GetComponent<CCObject>());
        }
        return children;
    }

    public Transform getDefaultPoolObjectParent()
    {
        return defaultParentPoolObject.transform;
    }

    // Object Pool
    private string NormalizeObjectPoolName(string name)
    {
        name = RemoveUnityCloneSufix(name);

        return name + objectPoolNameSuffix;
    }

    private string NormalizeParticlePoolName(string name)
    {
        name = RemoveUnityCloneSufix(name);

        return name + ParticlePoolNameSuffix;
    }

    private string NormalizeAudioPoolName(string name)
    {
        name = RemoveUnityCloneSufix(name);

        return name + AudioPoolNameSuffix;
    }

    private string RemoveUnityCloneSufix(string name)
    {
        // Every occurrence is removed, wherever it appears: "Rock(Clone)(Clone)" becomes "Rock".
        return name.Replace(unityCloneSufix, string.Empty);
    }

    public ParticleSystem Spawn(ParticleSystem prefab)
    {
        return Spawn(prefab, defaultParentParticleSystem.transform);
    }

    public ParticleSystem Spawn(ParticleSystem prefab, Transform parent)
    {
        return Spawn(prefab, Vector3.zero, Quaternion.identity, parent);
    }

    public ParticleSystem Spawn(ParticleSystem prefab, Vector3 position, Quaternion rotation)
    {
        return Spawn(prefab, position, rotation, defaultParentParticleSystem.transform);
    }

    public ParticleSystem Spawn(ParticleSystem prefab, Vector3 position, Quaternion rotation, Transform parent)
    {
        String poolName = NormalizeParticlePoolName(prefab.gameObject.name);
        return GetParticlePool(poolName).Spawn(prefab, position, rotation, parent);
    }

    private CCParticlePool GetParticlePool(string name)
    {
        // The pool is created lazily, the first time its name is requested.
        if (!particlePools.ContainsKey(name))
            CreateParticlePool(name);

        return particlePools[name];
    }

    private void CreateParticlePool(string name)
    {
        // The new pool is parented under poolsParent and named after its key.
        var pool = Instantiate(particlePoolPrefab);
        pool.gameObject.transform.parent = poolsParent.transform;
        pool.gameObject.name = name;
        particlePools.Add(name, pool);
    }

    // Audio Pool
    public CCAudioSource Spawn(AudioClip prefab, Vector3 position,bool twoDSound)
    {
        return Spawn(prefab, position, defaultParentAudioClip.transform,twoDSound);
    }

    public CCAudioSource Spawn(AudioClip prefab, Vector3 position,Action action, bool twoDSound)
    {
        return Spawn(prefab, position, defaultParentAudioClip.transform, action,twoDSound);
    }

    public CCAudioSource Spawn(AudioClip prefab, Vector3 position, Transform parent, bool twoDSound)
    {
        return Spawn(prefab, position, parent,null, twoDSound);
    }

    /// <summary>
    /// Both branches reach the same CCAudioPool.Spawn; the overload without an action passes a null
    /// action. The key comes from the clip's name.
    /// </summary>
    public CCAudioSource Spawn(AudioClip prefab, Vector3 position, Transform parent,Action action, bool twoDSound )
    {
        String poolName = NormalizeAudioPoolName(prefab.name);
        if(action != null)
            return GetAudioPool(poolName).Spawn(prefab, position, parent, action, twoDSound);
        else
            return GetAudioPool(poolName).Spawn(prefab, position, parent,twoDSound);
    }

    private CCAudioPool GetAudioPool(string name)
    {
        if (!audioPools.ContainsKey(name))
            CreateAudioPool(name);

        return audioPools[name];
    }

    private void CreateAudioPool(string name)
    {
        CCAudioPool pool = Instantiate(audioPoolPrefab);
        pool.gameObject.transform.parent = poolsParent.transform;
        pool.gameObject.name = name;
        audioPools.Add(name, pool);
    }

    // Object Pool
    public CCPoolObject Spawn(CCPoolObject prefab)
    {
        return Spawn(prefab, defaultParentPoolObject.transform);
    }

    public CCPoolObject Spawn(CCPoolObject prefab, Transform parent)
    {
        return Spawn(prefab, Vector2.zero, Quaternion.identity, parent);
    }

    /// <summary>
    /// The Vector3 position is passed to CCObjectPool as a Vector2, which drops z.
    /// </summary>
    public CCPoolObject Spawn(CCPoolObject prefab, Vector3 position, Quaternion rotation)
    {
        return Spawn(prefab, position, rotation, defaultParentPoolObject.transform);
    }

    public CCPoolObject Spawn(CCPoolObject prefab, Vector3 position, Quaternion rotation, Transform parent)
    {
        String poolName = NormalizeObjectPoolName(prefab.gameObject.name);
        return GetObjectPool(poolName).Spawn(prefab, position, rotation, parent);
    }


    /// <summary>
    /// The object's own name is used as the key. It matches the prefab name because CCObjectPool
    /// copies that name. If no pool exists yet, one is created and the object is pushed into it.
    /// </summary>
    public void Despawn(CCPoolObject prefab)
    {
        String poolName = NormalizeObjectPoolName(prefab.gameObject.name);
        GetObjectPool(poolName).Despawn(prefab);
    }

    private CCObjectPool GetObjectPool(string name)
    {
        if (!objectPools.ContainsKey(name))
            CreateObjectPool(name);

        return objectPools[name];
    }

    private void CreateObjectPool(string name)
    {
        var pool = Instantiate(objectPoolPrefab);
        pool.gameObject.transform.parent = poolsParent.transform;
        pool.gameObject.name = name;
        objectPools.Add(name, pool);
    }

    // Clean Up
    public void CleanUpPools()
    {
        // Spawned objects that are still active are not destroyed; they return to their pools
        // later as usual.
        CleanUpObjectPools();
        CleanUpParticlePools();
        CleanUpAudioPools();
    }

    private void CleanUpObjectPools()
    {
        foreach (KeyValuePair<string, CCObjectPool> item in objectPools)
        {
            item.Value.DestroyChildren();
        }
    }

    private void CleanUpAudioPools()
    {
        foreach (KeyValuePair<string, CCAudioPool> item in audioPools)
        {
            item.Value.DestroyChildren();
        }
    }

    private void CleanUpParticlePools()
    {
        foreach (KeyValuePair<string, CCParticlePool> item in particlePools)
        {
            item.Value.DestroyChildren();
        }
    }
}
