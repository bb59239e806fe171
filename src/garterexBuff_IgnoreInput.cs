/*
 * Turns off the owner's ReceiveInput while held; destroy sets it to true whatever it held before.
 */
using UnityEngine;
using DG.Tweening;

public class garterexBuff_IgnoreInput : garterexBuff {
    protected override void OnAwakeBuff() {
        Owner.ReceiveInput = false;
    }

    protected override bool OnUpdateBuff(float deltaTime) {
        return false;
    }

    protected override void OnDestroyBuff() {
        Owner.ReceiveInput = true;
    }
}
