/*
 * Runs a charged stab as a buff on a pawn. A state machine, advanced once per OnUpdateBuff, starts
 * the charge, waits until TimerPast passes ChargeTime, then launches the stab and checks for hits
 * on every update after that. The charge and the stab each give the owner a pooled FixSpeed buff:
 * zero speed for the charge, then StabSpeed along the weapon's right for the rest of LifeTime.
 * OnDestroyBuff undoes the effects, fades the sound and briefly pins both speed and weapon.
 */
using UnityEngine;

public partial class garterexBuff_Stab : garterexBuff
{
    public float ChargeTime;
    public float Damage = 50;
    public float Radius = 1;
    public float StabSpeed;
    public float StabStrength;

    private a3EffectObject _chargingEffect;
    private AudioObject _chargingAo;
    private a3EffectObject _stabHeadEffect;

    public override BuffType GetBuffType() { return BuffType.DiscardSelf; }

    protected override void OnAwakeBuff() { _state = State.Charge; }

    /// <summary>
    /// Returns true only once the stab's overlap finds a collider outside the owner; every other
    /// path returns false.
    /// </summary>
    protected override bool OnUpdateBuff(float deltaTime)
    {
		switch (_state)
        {
            // Charge and Stab each last a single update, then hand over to the waiting state that
            // follows them.
            case State.Charge:
                OnCharge();
                _state = State.AfterCharge;
                break;
            case State.AfterCharge:
                // Example: with ChargeTime 0.5, the first update with TimerPast above 0.5 moves to
                // Stab, and the stab itself starts on the update after that.
                if (TimerPast > ChargeTime) _state = State.Stab;
                break;
            case State.Stab:
                OnChargeOver();
                _state = State.AfterStab;
                break;
            case State.AfterStab:
                var center = Owner.Weapon.WeaponCollider.bounds.center;
                // Hits are searched in a circle of Radius around the weapon collider's center, not
                // around the pawn.
                var colliders = Physics2D.OverlapCircleAll(center, Radius, SRLayerMask.PawnCollider);
                // Draws a yellow cross of the hit radius that stays in the scene view for 2
                // seconds.
                Debug.DrawLine(center + Owner.Weapon.transform.up * Radius, center - Owner.Weapon.transform.up * Radius, Color.yellow, 2);
                Debug.DrawLine(center + Owner.Weapon.transform.right * Radius, center - Owner.Weapon.transform.right * Radius, Color.yellow, 2);
                if(colliders.Length > 0)
                {
                    for (var i = 0; i < colliders.Length; i++)
                    {
                        var other = colliders[i];
                        // The owner's own body and weapon are skipped, so the stab cannot hit
                        // itself.
                        if (other.attachedRigidbody == Owner.Rigidbody ||
                            other.attachedRigidbody == Owner.Weapon.Rigidbody)
                            continue;
                        var otherCollider = other.GetComponent<a3Collider>();
                        if (otherCollider)
                        {
                            var otherPawn = otherCollider.Root.GetComponent<garterexPawn>();
                            // Knockback replaces the hit pawn's velocity with the weapon's right
                            // times StabStrength; it does not add to it.
                            otherPawn.Rigidbody.velocity = Owner.Weapon.transform.right * StabStrength;

                            // The direction points from the hit body's center toward the weapon
                            // center.
                            var realDirection =  center - otherPawn.Presentation.BodyRenderer.bounds.center;
                            otherPawn.GetDamage(Damage, garterexPawn.HurtType.OneShotBig,realDirection , otherPawn.Presentation.BodyRenderer.bounds.center);
                        }
                        // This return is inside the loop, so only the first collider outside the
                        // owner is handled, and true is returned even when that collider has no
                        // a3Collider.
                        return true;
                    }
                }
                break;
            default: throw new System.ArgumentOutOfRangeException();
        }
        return false;
    }

    protected override void OnDestroyBuff()
    {
        // Pins the owner at zero speed with the weapon held for two general fixed time steps after
        // the stab.
        var fixSpeed = garterexBuffManager.GetBuff<garterexBuff_FixSpeed>(TimeScaleTree.GeneralFixedDeltaTime*2);
        fixSpeed.FixSpeed = 0;
        fixSpeed.FixWeapon = true;
        Owner.GetBuff(fixSpeed);

        Owner.Presentation.ShowOrHideTrail(false);
        if(_stabHeadEffect) _stabHeadEffect.StopAndWaitForDespawn(.05f);
        if(_chargingEffect) _chargingEffect.Despawn();
        // Ended while charging, before the stab began, the charge sound is still playing.
        if((_state == State.AfterCharge || _state == State.Stab) && _chargingAo) _chargingAo.FadeOut(0.2f);
        Owner.Weapon.Animator.SetBool("Charge", false);
    }

    #region Private
    void OnCharge()
    {
        Owner.Weapon.Animator.SetBool("Charge", true);
        _chargingEffect = a3EffectPool.Spawn("WeaponCharging",
            Owner.Presentation.BodyRenderer.bounds.center, Quaternion.identity, Owner.transform);

        _chargingAo = AudioController.Play("StabCharging");
        Owner.Presentation.FacePresentation.SetLayer0(a3FacePresentation.PawnFaceTypeLayer0.Angry);

        // The zero-speed buff lasts exactly ChargeTime, so the pawn stands still until the stab
        // begins.
        var fixSpeed = garterexBuffManager.GetBuff<garterexBuff_FixSpeed>(ChargeTime);
        fixSpeed.FixSpeed = 0;
        fixSpeed.FixWeapon = false;
        Owner.GetBuff(fixSpeed);
    }

    void OnChargeOver()
    {
        _chargingEffect.StopAndWaitForDespawn(0);
        if (_chargingAo) _chargingAo.FadeOut(0.2f);
        Owner.Weapon.Animator.SetBool("Charge", false);

        a3EffectPool.Spawn("WeaponChargeOver",
            Owner.Presentation.BodyRenderer.bounds.center, Quaternion.identity, Owner.transform);
        AudioController.Play("Qiang");

        // Example: with LifeTime 1 and ChargeTime 0.4, the dash at StabSpeed lasts 0.6 seconds.
        var fixSpeed = garterexBuffManager.GetBuff<garterexBuff_FixSpeed>(LifeTime - ChargeTime);
        fixSpeed.FixSpeed = StabSpeed;
        fixSpeed.FixDirection = Owner.Weapon.transform.right;
        fixSpeed.FixWeapon = true;
        fixSpeed.UseWeaponForward = true;
        Owner.GetBuff(fixSpeed);

        Owner.Presentation.ShowOrHideTrail(true);

        // Parented to the weapon collider and facing the weapon's right, so the effect follows the
        // blade; OnDestroyBuff stops it.
        _stabHeadEffect = a3EffectPool.Spawn("StabHead",
            Owner.Weapon.WeaponCollider.bounds.center, Quaternion.LookRotation(Owner.Weapon.transform.right),
            Owner.Weapon.WeaponCollider.transform);
    }
    #endregion

}
