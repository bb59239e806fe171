/*
 * Gives the owner wings that brake falls and sideways drift while draining MP. Awake pauses MP
 * regeneration and attaches a wings object colored to the owner's current skin. Each update damps
 * velocity and plays a wing sound on a timer. Updates report true when MP is at or below zero or
 * OverCallback returns true. Destroy resumes regeneration and removes the wings.
 */
using System;

using UnityEngine;
using DG.Tweening;

public class garterexBuff_Rising : garterexBuff {
    public GameObject WingsPrefab;
    GameObject       _wings;

    public float     RisingSpeed;
    public Func<bool> OverCallback;

    a3EffectObject _stabHeadEffect;

	public float	MpCostPerSecond = 20;

    float _audioTimer;
    const float AudioInterval = 0.16f;

    public override BuffType GetBuffType() {
        return BuffType.DiscardSelf;
    }

    protected override void OnAwakeBuff() {
		Owner.PauseMpRecovery = true;

        _wings = UnityEngine.Object.Instantiate(WingsPrefab);
        _wings.transform.position = Owner.Presentation.BodyRenderer.bounds.center;
        // Parenting to the body renderer makes the wings follow the body.
        _wings.transform.parent = Owner.Presentation.BodyRenderer.transform;

        var skinLayers = _wings.GetComponentsInChildren<garterexSimpleSkin>();
        foreach (var skin in skinLayers) {
            skin.SwitchColor(Owner.Presentation.CurrentSkinIndex);
        }
    }

    protected override bool OnUpdateBuff(float deltaTime) {
        // Timer starts at zero, so the first update plays the sound, then again after about every
        // 0.16 s.
        if (_audioTimer <= 0f) {
            AudioController.Play("Wing");
            _audioTimer = AudioInterval;
        }
        else {
            _audioTimer -= deltaTime;
        }

        var velocity = (Vector3)Owner.Rigidbody.velocity;
        if (velocity.y < 0) {
            // Only downward speed is damped: -10 becomes -6. The damping is per update, so it
            // depends on frame rate.
            velocity.y *= 0.6f;
        }

        // Sideways speed loses 5% per update in either direction.
        velocity.x *= 0.95f;
        Owner.Rigidbody.velocity = velocity;
		
		Owner.ChangeMp (-MpCostPerSecond * deltaTime, -1);

		if (Owner.CurrentMp <= 0) {
			return true;
		}

        if (OverCallback() == true) {
            return true;
        }

        return false;
    }

    protected override void OnDestroyBuff() {
		Owner.PauseMpRecovery = false;
        UnityEngine.Object.Destroy(_wings);
    }

    void MakeHitEffect() {

    }
}
