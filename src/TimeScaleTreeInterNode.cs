/*
 * An inner valve whose 0–1 factor scales every leaf beneath it.
 */
using UnityEngine;

public class TimeScaleTreeInterNode : MonoBehaviour
{
    [Range(0, 1)]
    public float ValveScale01 = 1f;
}
