/*
 * Anything the pools can hand out again: the pool moves its game object and calls OnSpawn when it
 * is taken and OnDespawn before it is parked.
 */
using UnityEngine;

public interface CCPoolObject {
	GameObject gameObject { get; }
	void OnSpawn();
	void OnDespawn();
}
