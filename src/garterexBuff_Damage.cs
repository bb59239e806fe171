/*
 * Deals damage to its own owner: an optional one-time hit on awake and a steady per-second drain
 * on each update, both shown from the head's center.
 */
using UnityEngine;
using DG.Tweening;

public class garterexBuff_Damage : garterexBuff {
    public float    AwakeDamage;
    public float    DamagePerSecond;

    protected override void OnAwakeBuff() {
        if (AwakeDamage > 0) {
            Owner.GetDamage(AwakeDamage, garterexPawn.HurtType.OneShotSmall, Vector2.up, (Vector2)Owner.Presentation.HeadRenderer.bounds.center);
        }
    }

    protected override bool OnUpdateBuff(float deltaTime) {
        if (DamagePerSecond > 0) {
            // Damage scales with frame time; e.g. 9 per second at a 0.02 s frame deals 0.18.
            Owner.GetDamage(DamagePerSecond*deltaTime, garterexPawn.HurtType.Loop, Vector2.up, (Vector2)Owner.Presentation.HeadRenderer.bounds.center);
        }

        return false;
    }

    protected override void OnDestroyBuff() {
    }

    public override BuffType GetBuffType() {
        return BuffType.AddLifeTime2Old;
    }
}
