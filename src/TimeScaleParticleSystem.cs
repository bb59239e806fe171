/*
 * Scales the simulation speed of every particle system found under this object at Awake by
 * GeneralScale or MomentScale, chosen by RealOrMoment. The speed is recomputed each frame from the
 * value each system had at Awake.
 */
using System.Collections.Generic;
using UnityEngine;

public class TimeScaleParticleSystem : MonoBehaviour
{
    public bool RealOrMoment = true;
    public List<Pair> PsList = new List<Pair>();

	// Use this for initialization
	void Awake ()
	{
	    var ps = GetComponentsInChildren<ParticleSystem>();
	    foreach (var t in ps)
	    {
	        var p = new Pair();
	        p.Ps = t;
            p.DefaultSimulateSpeed = t.main.simulationSpeed;

            PsList.Add(p);
	    }
	}
	
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update ()
	{
        RefreshSimulateSpeed();
    }

    public void RefreshSimulateSpeed()
    {
        float scale = RealOrMoment ? TimeScaleTree.GeneralScale : TimeScaleTree.MomentScale;
        foreach (var t in PsList)
        {
            ParticleSystem.MainModule module = t.Ps.main;
            // Multiplying the stored original avoids compounding: a default of 2 at scale 0.5
            // gives 1 every frame, rather than 1 and then 0.5.
            module.simulationSpeed = t.DefaultSimulateSpeed*scale;
        }
    }
    public class Pair
    {
        public ParticleSystem Ps;
        public float DefaultSimulateSpeed;
    }
}
