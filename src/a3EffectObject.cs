/*
 * Wraps a pooled particle effect. It caches its ParticleSystem and TimeScaleParticleSystem, and it
 * stops emission either now or after a General-clock delay. With AutoDestroy set, it returns
 * itself to a3EffectPool once no particles remain.
 */
using DG.Tweening;
using UnityEngine;

public class a3EffectObject : MonoBehaviour
{
    ParticleSystem ps;
    public bool AutoDestroy = true;
    public ParticleSystem ParticleSystem { get { return ps; } }

    TimeScaleParticleSystem tsps;

    Tween stopCall;

    public TimeScaleParticleSystem TimeScalePs { get { return tsps; } }

    void Awake()
    {
        ps = GetComponent<ParticleSystem>();
        tsps = GetComponent<TimeScaleParticleSystem>();
    }

    void Start()
    {
    }

    void Update()
    {
        // IsAlive(true) includes child systems, so stopping and letting the particles fade out is
        // what triggers the despawn.
        if(AutoDestroy)
            if (!ps.IsAlive(true))
                Despawn();
    }

    public void Despawn()
    {
        // Guarded so that an instance already back in the pool is not despawned twice.
        if (a3EffectPool.IsSpawned(transform))
            a3EffectPool.Despawn(transform);
    }

    public void StopAndWaitForDespawn(float delay = 0)
    {
        if (delay <= 0)
            ps.Stop(true);
        else
            stopCall = TimeScaleDOTween.DelayedCall(TimeScaleTree.ScaleType.General, delay, () => { ps.Stop(true); });
    }

    /// <summary>
    /// Called on each spawn: a delayed stop left from the previous use is dropped with its particles.
    /// </summary>
    public void Clear()
    {
        if (stopCall != null)
            stopCall.Kill();
        ps.Clear(true);
    }
}
