/*
 * Holds map-set speed, delay and flipPlatform values and adds no behaviour of its own.
 */
using UnityEngine;

public class CCTarget : CCObject {
	[CCMapProperty(true)] public float speed;
	[CCMapProperty(true)] public float delay;
    [CCMapProperty(true)] public bool flipPlatform = false;

}
