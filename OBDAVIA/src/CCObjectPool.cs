/*
 * Reuses CCPoolObject instances for one prefab name through a stack of inactive objects. Spawn
 * pops an idle object and repositions it, or instantiates the prefab, then sets its parent,
 * activates it and calls OnSpawn. Nothing here despawns objects on a timer. Despawn must be called
 * explicitly; it removes any CCSpawnedObject marker, calls OnDespawn, deactivates the object and
 * moves it under this pool before pushing it back.
 */
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public class CCObjectPool : MonoBehaviour
{
	private Stack<CCPoolObject> pool = new Stack<CCPoolObject>();

    public CCPoolObject Spawn(CCPoolObject prefab, Vector2 position, Quaternion rotation, Transform parent)
    {
        if (prefab == null)
        {
            Debug.LogWarning("The given PoolObject in null!");
            return null;
        }

        // New instances get their position and rotation from Instantiate. Reused ones get them in
        // GetPoolObject.
        CCPoolObject poolObject = GetPoolObject(prefab, position, rotation);
        poolObject.gameObject.transform.parent = parent;
        
        poolObject.gameObject.SetActive(true);
        poolObject.OnSpawn();

        return poolObject;
    }

    private CCPoolObject GetPoolObject(CCPoolObject prefab, Vector2 position, Quaternion rotation)
    {
        if (pool.Count > 0)
        {
            CCPoolObject poolObject = pool.Pop();
            // The position is a Vector2, so z is always 0: (3, 4) becomes (3, 4, 0).
            poolObject.gameObject.transform.position = position;
            poolObject.gameObject.transform.rotation = rotation;
            return poolObject;
        }

        return CreatePoolObject(prefab, position, rotation);
    }

    private CCPoolObject CreatePoolObject(CCPoolObject prefab, Vector2 position, Quaternion rotation)
    {
        GameObject o = Instantiate(prefab.gameObject, position, rotation);
        // Instantiate appends "(Clone)" to the name; copying the prefab name lets the manager's
        // name lookup find this pool again on Despawn.
        o.name = prefab.gameObject.name;
        // The component is looked up by its type name string.
        return o.GetComponent(typeof(CCPoolObject).Name) as CCPoolObject;
    }

    public void Despawn(CCPoolObject poolObject)
    {
		
        // A CCSpawnedObject marker is unregistered from its spawner and destroyed, so a reused
        // object starts without one.
        CCSpawnedObject ccSpawnedObject = poolObject.gameObject.GetComponent<CCSpawnedObject>();
        if (ccSpawnedObject != null)
        {
            
            ccSpawnedObject.spawnedBy.removeChild(ccSpawnedObject);
            Destroy(ccSpawnedObject);
        }

        poolObject.OnDespawn();
        poolObject.gameObject.SetActive(false);
        poolObject.gameObject.transform.parent = gameObject.transform;
		
		
        pool.Push(poolObject);
    }

    // Clean Up
    public void DestroyChildren()
    {
        while (pool.Count > 0)
        {
            Destroy(pool.Pop().gameObject);
        }
    }
}
