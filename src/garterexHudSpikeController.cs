/*
 * Builds spike strips along box colliders and decides each frame which spikes near a live pawn
 * stay out. ContextMenu_RefreshSpikes, run from the Inspector menu, creates one kinematic,
 * Spike-layer group per Pack, and RefreshCollider rebuilds one group in place. Update prunes
 * Target of destroyed or dead pawns and passes the list and the squared trigger radius to one
 * group per frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class garterexHudSpikeController : MonoBehaviour
{
    public List<garterexPawn> Target;
    public GameObject SpikePrefab;
    public Pack[] TargetCollider;
    public List<garterexHudSpikeGroup> AllSpikeGroup;
    public float TriggerDistance = 2.75f;


    private static garterexHudSpikeController instance;

    public static garterexHudSpikeController Instance
    {
        get { return instance; }
    }

    void Awake()
    {
        instance = this;
    }

    void Start()
    {

    }

    void Update()
    {
        // Walks backwards so RemoveAt does not shift an unvisited entry into the slot just
        // checked.
        for (int i = Target.Count - 1; i >= 0; i--)
        {
            if (!Target[i] || !Target[i].Alive)
            {
                Target.RemoveAt(i);
            }
        }
        // Squared so groups can compare sqrMagnitude without a square root; 2.75 gives 7.5625.
        float distancsSqr = TriggerDistance * TriggerDistance;

        // Round-robin: with 4 groups, frame 10 updates group 2, and each group runs every 4th
        // frame.
        int index = Time.frameCount % AllSpikeGroup.Count;
        var group = AllSpikeGroup[index];
        group.UpdateSpikes(Target, distancsSqr);

    }

    [ContextMenu("Refresh Spikes")]
    public void ContextMenu_RefreshSpikes()
    {
        foreach (var group in AllSpikeGroup)
        {
            if (group)
            {
                group.DestroyAll();
                DestroyImmediate(group.gameObject);
            }
        }
        AllSpikeGroup.Clear();
        for (int i = 0; i < TargetCollider.Length; i++)
        {
            Pack target = TargetCollider[i];
            GameObject go = new GameObject("SpikeGroup");
            // The kinematic Rigidbody2D joins the spike colliders under this object into one body,
            // so their collisions reach the group's OnCollisionEnter2D and OnCollisionStay2D.
            Rigidbody2D rg = go.AddComponent<Rigidbody2D>();
            rg.isKinematic = true;
            go.layer = (int)SRLayers.Spike;
            var spikeGroup = go.AddComponent<garterexHudSpikeGroup>();
            // The flag order Up, Right, Down, Left must match the edge order
            // garterexHudSpikeGroup.Refresh walks.
            spikeGroup.Refresh(target.Collider, SpikePrefab, new bool[] { TargetCollider[i].Up, TargetCollider[i].Right, TargetCollider[i].Down, TargetCollider[i].Left });
            AllSpikeGroup.Add(spikeGroup);
        }
    }

    public void RefreshCollider(BoxCollider2D col)
    {
        Pack target = null;
        for (int i = 0; i < TargetCollider.Length; i++)
        {
            // No break, so if several Packs share the collider, the last one's flags are used.
            if (TargetCollider[i].Collider == col)
            {
                target = TargetCollider[i];
            }
        }
        var group = col.GetComponentInChildren<garterexHudSpikeGroup>();
        group.DestroyAll();
        group.Refresh(col, SpikePrefab,
            new bool[] { target.Up, target.Right, target.Down, target.Left });
    }

    [Serializable]
    public class Pack
    {
        public BoxCollider2D Collider;
        public bool Up = true;
        public bool Right = true;
        public bool Down = true;
        public bool Left = true;
    }
}
