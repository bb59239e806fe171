/*
 * Owns the spikes placed along one box's edges, keeps them out for nearby pawns and hurts pawns
 * that touch them. Refresh lays out spikes edge by edge through BuildSpikeAlongLine, which fills
 * AllSpikes. UpdateSpikes reads that list, and DestroyAll empties it before a rebuild. The
 * collision handlers deal an impact hit on first contact and a small hit each step while contact
 * lasts.
 */
using System.Collections.Generic;
using UnityEngine;

public class garterexHudSpikeGroup : MonoBehaviour
{
    public List<garterexHudSpike> AllSpikes = new List<garterexHudSpike>();

    public void DestroyAll()
    {
        foreach (var spike in AllSpikes)
        {
            if (spike)
            {
                // Destroy cannot be called in edit mode, so the context-menu rebuild needs
                // DestroyImmediate there.
                if (Application.isPlaying)
                {
                    Destroy(spike.gameObject);
                }
                else
                {
                    DestroyImmediate(spike.gameObject);
                }
            }
        }
        AllSpikes.Clear();
    }

    public void UpdateSpikes(List<garterexPawn> all, float distancesSqr)
    {
        // Cost is pawns times spikes; a spike near any pawn has its show time renewed, and spikes
        // out of range time out on their own.
        foreach (var pawn in all)
        {
            for (int i = 0; i < AllSpikes.Count; i++)
            {
                var spike = AllSpikes[i];
                float sqMag = (spike.transform.position - pawn.transform.position).sqrMagnitude;
                if (sqMag <= distancesSqr)
                {
                    spike.ShowOrHide(true);
                }
            }
        }
    }

    public void Refresh(BoxCollider2D box, GameObject spikePre, bool[] showDirection)
    {
        transform.parent = box.transform;
        transform.localPosition = Vector3.zero;
        var topLeft = new Vector2(box.bounds.min.x, box.bounds.max.y);
        var bottomRight = new Vector2(box.bounds.max.x, box.bounds.min.y);
        // World-space corners, clockwise: top-left, top-right, bottom-right, bottom-left. Edge i
        // runs from corner i to i+1, so flags 0–3 are top, right, bottom and left, and edge 3
        // wraps back to corner 0.
        Vector2[] point = new Vector2[] { topLeft, box.bounds.max, bottomRight, box.bounds.min };
        for (int i = 0; i < 4; i++)
        {
            if (showDirection[i])
            {
                if (i == 3)
                {
                    BuildSpikeAlongLine(point[3], point[0], spikePre);
                }
                else
                {
                    BuildSpikeAlongLine(point[i], point[i + 1], spikePre);
                }
            }
        }
    }

    private void BuildSpikeAlongLine(Vector2 from, Vector2 to, GameObject spikePre)
    {
        Vector2 dir = to - from;
        var distance = dir.magnitude;
        dir = dir.normalized;
        // Spikes sit 0.18 apart, the first 0.108 in from the start; a 1.0 edge gives 5 at 0.108,
        // 0.288, 0.468, 0.648 and 0.828, and an edge under 0.18 gets none.
        int count = (int)(distance / 0.18f);
        for (int j = 0; j < count; j++)
        {
            var obj = Instantiate(spikePre);
            obj.name = j.ToString();
            obj.transform.position = from + dir * j * 0.18f + dir * 0.18f * 0.6f;
            // Turning the edge direction 75–105 degrees about z gives a normal within 15 degrees
            // of perpendicular. With the clockwise walk it points away from the box, so the top
            // edge's +x becomes about +y.
            Vector2 normal = Quaternion.AngleAxis(UnityEngine.Random.Range(75f, 105f), Vector3.forward)
                * new Vector3(dir.x, dir.y, 0f);
            obj.transform.rotation = Quaternion.LookRotation(normal, Vector3.back);
            obj.transform.localScale = new Vector3(
                UnityEngine.Random.Range(0.7f, 0.4f),
                1f,
                UnityEngine.Random.Range(0.5f, 0.25f));

            obj.transform.parent = transform;
            AllSpikes.Add(obj.GetComponent<garterexHudSpike>());
        }
    }

    private void OnCollisionEnter2D(Collision2D col)
    {
        var targetCol = col.collider;
        int layer = targetCol.gameObject.layer;
        if (layer == (int)SRLayers.PawnCollider)
        {
            var collider = targetCol.GetComponent<a3Collider>();
            var pawn = collider.Root.GetComponent<garterexPawn>();
            if (pawn && pawn.LastVelocityMagnitude >= garterexPawn.HitVelocityThreshold * 0.1f)
            {
                var last = pawn.LastVelocity;
                float speed = last.magnitude;
                // Damage is 1.98 times the pawn's last speed, capped at 5: speed 2 gives 3.96,
                // while speed 3 would give 5.94 and is clamped.
                float dmg = 0.99f * speed * 2f;
                dmg = Mathf.Clamp(dmg, 0f, 5f);
                pawn.GetDamage(dmg, garterexPawn.HurtType.OneShotSmall, col.contacts[0].normal, col.contacts[0].point);
            }
        }
    }

    private void OnCollisionStay2D(Collision2D col)
    {
        var targetCol = col.collider;
        int layer = targetCol.gameObject.layer;
        if (layer == (int)SRLayers.PawnCollider)
        {
            var collider = targetCol.GetComponent<a3Collider>();
            var pawn = collider.Root.GetComponent<garterexPawn>();
            if (pawn)
            {
                // Scaled by the fixed step so the total grows with contact time: 0.6 per step when
                // the General fixed delta is 0.02.
                float dot = TimeScaleTree.GeneralFixedDeltaTime * 15f * 2;
                pawn.GetDamage(dot, garterexPawn.HurtType.Loop, col.contacts[0].normal, col.contacts[0].point);
            }
        }
    }
}
