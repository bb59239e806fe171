/*
 * Holds a damaging field on the owner's weapon head for LifeTime seconds. Each physics step it
 * moves to the center of the weapon collider and copies the weapon's rotation, and each step a
 * pawn stays inside costs it damage and short stun buffs. Setup schedules the end on the general
 * time scale.
 */
using DG.Tweening;
using UnityEngine;

public class garterexProp_Lightning : garterexProp
{
    private bool _finished;
    public float LifeTime = 1f;
    public Collider2D WeaponHeadCollider;
    public ParticleSystem Ps;
    public float DamagePerSecond = 10f;
    private Rigidbody2D _rigidbody;

    private void Awake()
    {
        _rigidbody = GetComponent<Rigidbody2D>();
    }

    private void FixedUpdate()
    {
        _rigidbody.position = Owner.Weapon.WeaponCollider.bounds.center;
        WeaponHeadCollider.transform.rotation = Owner.Weapon.transform.rotation;
    }

    protected override void Setup(Vector2 velocity)
    {
        TimeScaleDOTween.DelayedCall(TimeScaleTree.ScaleType.General, LifeTime, delegate
        {
            Ps.Stop(true);
            _finished = true;
            // The 0.6 second delay lets the stopped particles fade, while _finished stops any
            // damage meanwhile.
            Destroy(gameObject, 0.6f);
        });
    }

    private void OnTriggerStay2D(Collider2D other)
    {
        if (_finished)
            return;
        if (other.gameObject.layer == SRLayers.PawnCollider)
        {
            var pawnCollider = other.GetComponent<a3Collider>();
            var pawn = pawnCollider.Root.GetComponent<garterexPawn>();
            if (pawn)
            {
                // Per-step share of the rate: 10 per second over a 0.02 second step is 0.2, or 0.1
                // on the owner's team.
                var damage = DamagePerSecond * TimeScaleTree.GeneralFixedDeltaTime;
                if (Owner.Team == pawn.Team) damage *= 0.5f;
                pawn.GetDamage(damage, garterexPawn.HurtType.Loop,
                        Vector3.right * Mathf.Sign((transform.position - pawn.transform.position).x),
                        pawn.Presentation.BodyRenderer.bounds.center);
                // These 0.5 second buffs are requested again on every step the pawn stays inside.
                var shock = garterexBuffManager.GetBuff<garterexBuff_Shock>(0.5f);
                pawn.GetBuff(shock);
                var ignoreInput = garterexBuffManager.GetBuff<garterexBuff_IgnoreInput>(0.5f);
                pawn.GetBuff(ignoreInput);
                var fixSpeed = garterexBuffManager.GetBuff<garterexBuff_FixSpeed>(0.5f);
                fixSpeed.FixSpeed = 0f;
                fixSpeed.FixWeapon = true;
                pawn.GetBuff(fixSpeed);
            }
        }
    }
}
