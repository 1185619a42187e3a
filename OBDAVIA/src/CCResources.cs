/*
 * Finds the prefab of a map object by its type, the name it is kept under in the resources.
 */
using UnityEngine;

public static class CCResources {

	public static Object Load(string type) {
		return Resources.Load(type);
	}
}
