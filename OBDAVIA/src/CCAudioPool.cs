/*
 * Plays audio clips on reused CCAudioSource objects. Spawn pops an idle source from the stack, or
 * loads and instantiates the "CCAudioSource" resource prefab. It then sets the clip, doppler level
 * and max distance, places, reparents and activates the source, and plays it. A coroutine on this
 * pool waits for the clip's length, returns the source to the stack and then runs the optional
 * callback. DestroyChildren destroys only the idle sources held in the stack; sources that are
 * still playing are left alone.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public class CCAudioPool :MonoBehaviour{

	/// <summary>
	/// Idle sources; the most recently returned one is reused first.
	/// </summary>
	private Stack<CCAudioSource> pool = new Stack<CCAudioSource>();

    public CCAudioSource Spawn(AudioClip clip, Vector3 position, Transform parent, bool twoDSound)
    {
        return Spawn(clip, position, parent, null, twoDSound);
    }

    /// <summary>
    /// Returns null if the clip is null, if this pool component has been destroyed (Unity's ==
    /// treats a destroyed object as null), or if the resource prefab cannot be loaded.
    /// </summary>
    public CCAudioSource Spawn(AudioClip clip, Vector3 position, Transform parent, Action action, bool twoDSound)
    {
        if (clip == null || this == null)
        {
            Debug.LogWarning("The given AudioClip in null!");
            return null;
        }

        CCAudioSource ccAudioSource = GetAudioSource(clip);

        if (ccAudioSource == null)
        {
            return null;
        }

        ccAudioSource.GetAudioSource().clip = clip;
        // A doppler level of 0 keeps pitch steady when the source or its parent moves.
        ccAudioSource.GetAudioSource().dopplerLevel = 0;

        // The flag only changes max distance here: 10000 keeps the clip audible far away, while 40
        // limits it to a nearby range.
        if (twoDSound)
            ccAudioSource.GetAudioSource().maxDistance = 10000;
        else
            ccAudioSource.GetAudioSource().maxDistance = 40;

        ccAudioSource.transform.position = position;
        // The parent is set after the position; the Transform.parent setter keeps the world
        // position, so the given position holds.
        ccAudioSource.gameObject.transform.parent = parent;
        ccAudioSource.gameObject.SetActive(true);
        ccAudioSource.OnSpawn();


        ccAudioSource.GetAudioSource().Play();

        // The coroutine belongs to this pool, so it stops if the pool object is disabled or
        // destroyed.
        StartCoroutine(WaitThenDespawn(ccAudioSource, action));

        return ccAudioSource;
    }

    /// <summary>
    /// A popped source still carries its previous clip; Spawn overwrites it, so the clip argument
    /// only matters when a new source is created.
    /// </summary>
    private CCAudioSource GetAudioSource(AudioClip clip)
    {
        if (pool.Count > 0)
        {
            return pool.Pop();
        }
        return CreateAudioSource(clip);
    }

    private CCAudioSource CreateAudioSource(AudioClip clip)
    {
        if (clip == null)
        {
            Debug.LogWarning("clip is null");
            return null;
        }

        // The prefab is loaded from Resources each time the stack is empty.
        GameObject ccAudio = Resources.Load<GameObject>("CCAudioSource");

        if (ccAudio != null)
        {
            // Create an object and retrieve the properties.
            ccAudio = Object.Instantiate(ccAudio);
            CCAudioSource ccAudioSource = ccAudio.GetComponent<CCAudioSource>();
            ccAudioSource.GetAudioSource().clip = clip;
            return ccAudioSource;
        }

        return null;
    }

    private IEnumerator WaitThenDespawn(CCAudioSource ccAudioSource, Action action)
    {
        // With no clip the coroutine ends here, so the source is never returned and the callback
        // never runs.
        if (ccAudioSource.GetAudioSource().clip == null)
        {
            yield break;
        }

        // WaitForSeconds uses scaled time: a 2.5 s clip at a time scale of 0.5 is returned after 5
        // real seconds.
        yield return new WaitForSeconds(ccAudioSource.GetAudioSource().clip.length);
        Despawn(ccAudioSource);

        // The callback runs after the source is back in the stack, so it may already be handed out
        // again.
        if (action != null)
        {
            action();
        }
    }

    private void Despawn(CCAudioSource ccAudioSource)
    {
        // The source reads as null if it was destroyed together with the parent it was attached
        // to.
        if (ccAudioSource == null)
        {
            Debug.Log("Audio is null. Maybe its parent was deleted or disabled! Try to change the parent.");
            return;
        }
        ccAudioSource.gameObject.SetActive(false);
        // Moving it back under the pool keeps it alive if the spawn parent is destroyed later.
        ccAudioSource.gameObject.transform.parent = gameObject.transform;
        pool.Push(ccAudioSource);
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
