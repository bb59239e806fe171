/*
 * Moves a loose piece left behind by a dead pawn and makes it bounce. FixedUpdate measures the
 * piece's velocity from its change in position, and each collision replaces the Rigidbody2D
 * velocity with a damped reflection of that measurement. For the first half second of scaled time,
 * collisions are left entirely to the physics engine. Disppear hides the piece, stops its effects
 * and spawns an explosion effect where it stood.
 */
using System;
using DG.Tweening;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

public class garterexPawnDeadPart : MonoBehaviour
{
    [NonSerialized]
    public float RigidBodyMass = 0.02f;

    [Range(0, 1)] [HideInInspector]
    public float BounceDirectionDampK01 = 4.0f / 9.0f;

    [Range(0, 1)] [HideInInspector]
    public float BounceStrengthDampK01 = 7.0f / 9.0f;

    Vector3 lastPos;

    Vector2 diff;

    Vector2 velocity;

    float reflectStrength;

    Rigidbody2D rigi;

    bool startInitTime;

    void Awake()
    {
        rigi = GetComponent<Rigidbody2D>();

        if (rigi)
        {
            rigi.mass = RigidBodyMass;
        }
    }

    void Start()
    {
        lastPos = transform.position;

        startInitTime = true;

        TimeScaleDOTween.DelayedCall(TimeScaleTree.ScaleType.General, .5f, delegate
        {
            startInitTime = false;
        });
    }

    void Update()
    {

    }
    void FixedUpdate()
    {
        // This guards the division below, so while general time is paused the last measured
        // velocity is kept.
        if (TimeScaleTree.GeneralFixedDeltaTime <= 0)
        {
            return;
        }

        diff = transform.position - lastPos;

        // Velocity is the displacement over the scaled fixed step, with z dropped by the Vector2
        // cast; for example, 0.1 units in a 0.02 s step gives 5 units/s.
        velocity = diff / TimeScaleTree.GeneralFixedDeltaTime;

        reflectStrength = velocity.magnitude;

        lastPos = transform.position;
    }

    void OnCollisionEnter2D(Collision2D col)
    {
        if (startInitTime)
        {
            return;
        }

        if (col.contacts.Length == 0)
        {
            return;
        }

        var c = col.contacts[0];

        // Example with the defaults: a piece falling straight down onto an upward normal blends
        // two downward vectors, stays pointing down, reflects to straight up, and keeps 7/9 of its
        // speed.
        var reflectDir = Vector2.Lerp(velocity.normalized, -c.normal, BounceDirectionDampK01);

        var v = (Vector3)(Vector2.Reflect(reflectDir, c.normal) * reflectStrength * BounceStrengthDampK01);

        rigi.velocity = v;
    }


    public void Disppear()
    {
        rigi.simulated = false;

        var allRenderer = GetComponentsInChildren<SpriteRenderer>();

        foreach (var renderer in allRenderer)
        {
            renderer.enabled = false;
        }

        var allEffect = GetComponentsInChildren<a3EffectObject>();

        foreach (var effect in allEffect)
        {
            effect.StopAndWaitForDespawn(0);
        }

        a3EffectPool.Spawn("ExplosionBlack", transform.position, Quaternion.identity);
    }
}
