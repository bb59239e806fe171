/*
 * Computes one leaf's effective time scale as the product of its own valve and its ancestors'
 * valves, and keeps a running total of time scaled by it.
 */
using System.Collections.Generic;
using UnityEngine;

public class TimeScaleTreeChildNode : MonoBehaviour
{
    [Range(0, 1)]
    public float FlowScale01ReadOnly;
    [Range(0, 1)]
    public float ValveScale01 = 1f;
    public List<TimeScaleTreeInterNode> ParentNodeList ;

    private float timeSinceLoad;

    /// <summary>
    /// Example: ancestor valves 0.5 and 0.8 with an own valve of 0.5 give 0.2. With no ancestors,
    /// the result is just the own valve.
    /// </summary>
    float calculate()
    {
        float f = 1;
        for (int i = 0; i < ParentNodeList.Count; i++)
        {
            f *= ParentNodeList[i].ValveScale01;
        }
        f *= ValveScale01;
        return f;
    }

    public void Setup()
    {
        // Collects every TimeScaleTreeInterNode on this object and its ancestors; calculate reads
        // this list.
        var parentNodes = GetComponentsInParent<TimeScaleTreeInterNode >();
        ParentNodeList = new List<TimeScaleTreeInterNode>();
        ParentNodeList.AddRange(parentNodes);
    }

    private void Update()
    {
        float tCalculate = calculate();
        FlowScale01ReadOnly = tCalculate;
        // Advances only on frames when this component updates.
        timeSinceLoad += tCalculate * Time.deltaTime;
    }

    /// <summary>
    /// Recomputed on each read, so valve changes take effect within the same frame.
    /// </summary>
    public float TimeScale { get { return calculate(); } }
    public float DeltaTime { get { return calculate() * Time.deltaTime; } }
    public float FixedDeltaTime { get { return calculate() * Time.fixedDeltaTime; } }

    public float TimeSinceLoad { get { return timeSinceLoad; } }
}
