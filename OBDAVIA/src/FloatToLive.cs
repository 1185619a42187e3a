/*
 * Serializable pair tying an integer live count to a float value.
 */
using UnityEngine;

[System.Serializable]
public class FloatToLive {
    public int live;
    public float value;
}
