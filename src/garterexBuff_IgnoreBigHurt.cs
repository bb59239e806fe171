/*
 * Sets the owner's NoHurt flag while held; destroy sets it to false whatever it held before.
 */
using UnityEngine;
using DG.Tweening;

public class garterexBuff_IgnoreBigHurt : garterexBuff {
    protected override void OnAwakeBuff() {
        Owner.NoHurt = true;
    }

    protected override bool OnUpdateBuff(float deltaTime) {
        return false;
    }

    protected override void OnDestroyBuff() {
        Owner.NoHurt = false;
    }
}
