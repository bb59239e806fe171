/*
 * Draws a bow while the buff lasts and looses arrows when it is destroyed. Each update raises the
 * bow's Ratio01 draw amount, and that amount picks the launch speed between ArrowStartSpeedMin and
 * ArrowStartSpeedMax. Updates report true once the owner's MP is at or below zero or OverCallback
 * returns true. If the owner also carries garterexBuff_BowAdvance, release fires a five-arrow fan
 * instead of a single arrow.
 */
using System;

using UnityEngine;
using DG.Tweening;

public class garterexBuff_Bow : garterexBuff {
    public float BowRatioSpeed = 1.0f;

    public GameObject ArrowPrefab;
    public float ArrowStartSpeedMax;
    public float ArrowStartSpeedMin;
    public Func<bool> OverCallback;

    garterexBow        _bow;
    AudioObject     _bowAo;

    protected override void OnAwakeBuff() {
        _bow = Owner.Weapon.GetComponentInChildren<garterexBow>();
        _bow.Ratio01 = 0;
        _bowAo = AudioController.Play("Bow");
    }

    protected override bool OnUpdateBuff(float deltaTime) {
        // Draw grows linearly and is clamped to 0..1, so with BowRatioSpeed 1 a full draw takes
        // one second.
        _bow.Ratio01 += BowRatioSpeed * deltaTime;
        _bow.Ratio01 = Mathf.Clamp01(_bow.Ratio01);

        if (Owner.CurrentMp <= 0) {
            return true;
        }

        if (OverCallback() == true) {
            return true;
        }

        return false;
    }

    protected override void OnDestroyBuff() {
        // Speed must be read before Ratio01 is reset; e.g. min 5, max 15 and ratio 0.5 give 10.
        var arrowVelocity = Mathf.Lerp(ArrowStartSpeedMin, ArrowStartSpeedMax, _bow.Ratio01);
        _bow.Ratio01 = 0;

        if (Owner.HasBuff<garterexBuff_BowAdvance>()) {
            // Fan arrows sit 10 degrees apart from -20 to 20 and all get damage damping.
            Shoot(-20, -1, arrowVelocity, true);
            Shoot(-10, -2, arrowVelocity, true);
            Shoot(0, -3, arrowVelocity, true);
            Shoot(10, -4, arrowVelocity, true);
            Shoot(20, -5, arrowVelocity, true);
        }
        else {
            Shoot(0, -1, arrowVelocity, false);
        }

        if (_bowAo) {
            _bowAo.Stop();
        }

        AudioController.Play("PhysicalShoot");
    }

    void Shoot(float angle, int arrowId, float arrowVelocity, bool inputDamageDamp) {
        var weapon = Owner.Weapon;

        // Direction and spawn rotation are both the weapon's axes turned by angle degrees about
        // its forward axis.
        var dir = Quaternion.AngleAxis(angle, weapon.transform.forward) * weapon.transform.right;
        var quat = Quaternion.AngleAxis(angle, weapon.transform.forward) * weapon.transform.rotation;
        var arrowObj = UnityEngine.Object.Instantiate(ArrowPrefab, weapon.HeadSocket.position, quat);
        var velocity = (Vector2)dir * arrowVelocity;
        var arrow = arrowObj.GetComponent<garterexProp_Arrow>();
        arrow.NewBornDamageDamp = inputDamageDamp;
        arrow.Init(Owner, velocity);
    }

    public override bool CanJoinIn(garterexPawn pawn) {
        return true;
    }
}
