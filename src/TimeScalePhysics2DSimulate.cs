/*
 * Stops automatic 2D physics and advances it by hand each FixedUpdate, by 0.975 times
 * TimeScaleTree.GeneralFixedDeltaTime.
 */
using UnityEngine;

[DefaultExecutionOrder(1)]
public class TimeScalePhysics2DSimulate : MonoBehaviour
{

    void Awake()
    {
        Physics2D.autoSimulation = false;
        
    }

	void FixedUpdate () {
	    Physics2D.Simulate(TimeScaleTree.GeneralFixedDeltaTime*.975f);
	}
}
