/*
 * Knocks the owner back with one velocity set on awake, after removing any garterexBuff_FixSpeed
 * so that buff cannot overwrite it.
 */
using UnityEngine;
using DG.Tweening;

public class garterexBuff_Hitback : garterexBuff {
    public Vector2 Velocity;

    protected override void OnAwakeBuff() {
        Owner.TryRemoveBuff<garterexBuff_FixSpeed>();
        Owner.Rigidbody.velocity = Velocity;
        Owner.Weapon.Rigidbody.angularVelocity = 0;
    }

    protected override bool OnUpdateBuff(float deltaTime) {

        return false;
    }

    protected override void OnDestroyBuff() {
    }
}
