/*
 * Turns each particle trigger hit on a pawn other than the owner into a one-time damage buff of
 * Damage, a red poison buff for Duration and a large St damage, and destroys itself once its
 * particle system and its children stop.
 */
using System;
using UnityEngine;

public class garterexProp_MinoBoom : garterexProp
{
    public ParticleSystem Ps;
    private garterexParticleCollision _particleCollision;
    [NonSerialized] public float Duration = 1f;
    [NonSerialized] public float Damage = 20f;
    [NonSerialized] public float ImpactSpeed = 7.5f;

    protected override void Setup(Vector2 velocity)
    {
    }

    private void Awake()
    {
        _particleCollision = Ps.GetComponent<garterexParticleCollision>();
        // The handler is installed in Awake, since Setup does nothing.
        _particleCollision.OnTriggerEnter = delegate(Collider2D other)
        {
            var pawn = other.GetComponent<a3Collider>().Root.GetComponent<garterexPawn>();
            if (pawn == Owner) return;
            var buff = garterexBuffManager.GetBuff<garterexBuff_Damage>(Duration);
            buff.DamagePerSecond = 0.0f;
            buff.AwakeDamage = Damage;
            pawn.GetBuff(buff);
            var poison = garterexBuffManager.GetBuff<garterexBuff_PoisonRed>(Duration);
            pawn.GetBuff(poison);
            pawn.GetStDamage(9999f);
        };
    }

    private void Update()
    {
        if (!Ps.IsAlive(true))
            Destroy(gameObject);
    }
}
