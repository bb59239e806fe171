using DG.Tweening;
using UnityEngine;

/// <summary>
/// Lightning attached to the owner's weapon head for LifeTime seconds, hurting and stunning every
/// pawn it touches.
/// </summary>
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
        // Moved each physics step to the weapon collider centre so it follows the swing.
        _rigidbody.position = Owner.Weapon.WeaponCollider.bounds.center;
        WeaponHeadCollider.transform.rotation = Owner.Weapon.transform.rotation;
    }

    protected override void Setup(Vector2 velocity)
    {
        TimeScaleDOTween.DelayedCall(TimeScaleTree.ScaleType.General, LifeTime, delegate
        {
            Ps.Stop(true);
            _finished = true;
            // Damage stops immediately through _finished, while the object stays 0.6 s for the
            // particles to fade.
            Destroy(gameObject, 0.6f);
        });
    }

    private void OnTriggerStay2D(Collider2D other)
    {
        if (_finished)
            return;
        if (other.gameObject.layer == SRLayers.PawnCollider)
        {
            var component = other.GetComponent<a3Collider>();
            var component2 = component.Root.GetComponent<garterexPawn>();
            if (component2)
            {
                // Damage per fixed step, e.g. 10 × 0.02 = 0.2; teammates take half.
                var num = DamagePerSecond * TimeScaleTree.GeneralFixedDeltaTime;
                if (Owner.Team == component2.Team) num *= 0.5f;
                component2.GetDamage(num, garterexPawn.HurtType.Loop,
                        Vector3.right * Mathf.Sign((transform.position - component2.transform.position).x),
                        component2.Presentation.BodyRenderer.bounds.center);
                // The three 0.5 s buffs are reapplied every step of contact, so the pawn stays
                // locked until 0.5 s after it leaves.
                var buff = garterexBuffManager.GetBuff<garterexBuff_Shock>(0.5f);
                component2.GetBuff(buff);
                var buff2 = garterexBuffManager.GetBuff<garterexBuff_IgnoreInput>(0.5f);
                component2.GetBuff(buff2);
                var buff3 = garterexBuffManager.GetBuff<garterexBuff_FixSpeed>(0.5f);
                buff3.FixSpeed = 0f;
                buff3.FixWeapon = true;
                component2.GetBuff(buff3);
            }
        }
    }
}
