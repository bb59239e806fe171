/*
 * Locks the owner's velocity to a fixed direction and speed on every update, optionally also
 * stopping the weapon's spin. It cannot join a pawn holding garterexBuff_Hitback.
 */
using UnityEngine;
using DG.Tweening;

public class garterexBuff_FixSpeed : garterexBuff {
    public bool     UseWeaponForward;
    public Vector2  FixDirection=Vector2.zero;
    public float    FixSpeed;

    public bool     FixWeapon = true;

    protected override void OnAwakeBuff() {
        // Applies the locked velocity at once instead of waiting for the first update.
        OnUpdateBuff(0f);
    }

    protected override bool OnUpdateBuff(float deltaTime) {
        if (UseWeaponForward) {
            Owner.Rigidbody.velocity = (Vector2)(Owner.Weapon.transform.right * FixSpeed);
        }
        else {
            // FixDirection defaults to zero, so an unset direction holds the owner still.
            Owner.Rigidbody.velocity = FixDirection * FixSpeed;
        }

        if (FixWeapon) {
            Owner.Weapon.Rigidbody.angularVelocity = 0;
        }

        return false;
    }

    protected override void OnDestroyBuff() {
    }

    public override bool CanJoinIn(garterexPawn pawn) {
        return !pawn.HasBuff<garterexBuff_Hitback>();
    }

    public override BuffType GetBuffType() {
        return BuffType.ReplaceOld;
    }
}
