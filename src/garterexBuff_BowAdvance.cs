/*
 * Shows the bow's advance visual while the buff is held and hides it on destroy; it never reports
 * done by itself.
 */
using UnityEngine;
using DG.Tweening;

public class garterexBuff_BowAdvance : garterexBuff {
    garterexBow        _bow;

    protected override void OnAwakeBuff() {
        _bow = Owner.Weapon.GetComponentInChildren<garterexBow>();
        _bow.ShowAdvance(true);
    }

    protected override bool OnUpdateBuff(float deltaTime) {
        return false;
    }

    protected override void OnDestroyBuff() {
        _bow.ShowAdvance(false);
    }
}
