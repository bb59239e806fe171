/*
 * Turns a particle system's particles into 2D trigger hits. Every third FixedUpdate it reads up to
 * 100 live particles and keeps a sample of them. For each kept particle it overlap-tests a circle
 * against the PawnCollider layer and passes any collider hit to OnTriggerEnter.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class garterexParticleCollision : MonoBehaviour
{
    public Action<Collider2D> OnTriggerEnter;

    ParticleSystem _ps;
    ParticleSystem.Particle[] _particleArr;
    
    int _frameCount;

    List<Vector3> _detectedPosList = new List<Vector3>();
    List<float> _detectedRadiusList = new List<float>();

    void Awake()
    {
        _ps = GetComponent<ParticleSystem>();
        // Fixed-size buffer: GetParticles fills at most 100 entries, so any particles beyond that
        // are never tested.
        _particleArr = new ParticleSystem.Particle[100];
    }

    void Update()
    {
    }

    void FixedUpdate()
    {
        _frameCount++;
        if (_frameCount == 3)
        {
            _frameCount = 0;
            DetectTrigger();
        }
    }

    void DetectTrigger()
    {
        int num = _ps.GetParticles(_particleArr);
        _detectedPosList.Clear();
        _detectedRadiusList.Clear();

        for (int i = 0; i < num; i++)
        {
            // With more than three particles, only every third index is tested.
            if (num > 3 && i % 3 != 0)
                continue;

            ParticleSystem.Particle p = _particleArr[i];

            float size = p.GetCurrentSize(_ps);
            if (size < 0.25f)
                continue;

            if (p.GetCurrentColor(_ps).a < 0.5f)
                continue;

            // The radius is 0.35 of the size, so a particle of size 1 gets a radius of 0.35.
            float r = size * 0.5f * 0.5f * 1.4f;

            Vector3 pos = p.position;
            if (_ps.main.simulationSpace == ParticleSystemSimulationSpace.Local)
            {
                // In local simulation space, positions become world positions by adding the
                // transform position.
                pos += _ps.transform.position;
            }

            if (IsCloseToOthers(pos, r))
            {
                continue;
            }

            // Only colliders on the PawnCollider layer are hit. OverlapCircle returns
            // one collider, so a collider can be reported again by other particles and later
            // checks.
            Collider2D c2d = Physics2D.OverlapCircle(pos, r, SRLayerMask.PawnCollider);

            Debug.DrawLine(pos - Vector3.right * r, pos + Vector3.right * r, Color.yellow, 0.1f);
            Debug.DrawLine(pos - Vector3.up * r, pos + Vector3.up * r, Color.yellow, 0.01f);

            if (c2d && OnTriggerEnter != null)
            {
                OnTriggerEnter(c2d);
            }

            _detectedPosList.Add(pos);
            _detectedRadiusList.Add(r);
        }
    }

    bool IsCloseToOthers(Vector3 pos, float r)
    {
        for (int i = 0; i < _detectedPosList.Count; i++)
        {
            Vector3 delta = _detectedPosList[i] - pos;
            // A particle is skipped only when it lies closer than the difference of the two radii.
            // With radii 0.35 and 0.7 it is skipped within 0.35, and with equal radii it is never
            // skipped.
            float r2 = Mathf.Abs(_detectedRadiusList[i] - r);
            if (delta.sqrMagnitude < r2 * r2)
            {
                return true;
            }
        }
        return false;
    }
}
