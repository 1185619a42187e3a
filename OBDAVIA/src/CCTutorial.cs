/*
 * Declares a CCObject subtype that adds no fields or behaviour.
 */
using UnityEngine;

public class CCTutorial : CCObject {
}
