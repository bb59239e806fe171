/*
 * Jets the owner's weapon backwards along its own negative right axis. The speed begins from the
 * weapon head's current velocity and accelerates each update up to MaxVel. The particle jet
 * poisons other pawns it touches, as the aura does. MP drains at MpCostPerSecond while
 * regeneration is paused. Updates report true when MP runs out or OverCallback returns true, and
 * destroy halves both weapon and owner velocity.
 */
using System;

using UnityEngine;

public class garterexBuff_JellyFishJet : garterexBuff {
	public Func<bool>		OverCallback;

	public float			MpCostPerSecond = 20;
	public float			MaxVel = 6;
	public float			Acc = 6;

	public const float		DebuffDuration = 1f;
	public const float		DebuffDamagePerSecond = 9;
	float					_startVelocityMagnitude;

	a3EffectObject			_effect;
	garterexParticleCollision	_collision;
	AudioObject				_ao;

	protected override void OnAwakeBuff() {
		// Start speed is the head velocity projected onto the backward axis, so it can be
		// negative.
		_startVelocityMagnitude = Vector2.Dot (Owner.Weapon.LastWeaponHeadVelocity, -Owner.Weapon.transform.right);

		_effect = a3EffectPool.Spawn ("JellyFishJet", Owner.Weapon.WeaponCollider.bounds.center, Quaternion.LookRotation (Owner.Weapon.transform.right), Owner.Weapon.transform);
		_collision = _effect.GetComponent<garterexParticleCollision> ();
		_collision.OnTriggerEnter = (other) => {
			var otherPawn = other.GetComponent<a3Collider>().Root.GetComponent<garterexPawn>();
			if(otherPawn == Owner) {
				return;
			}

			var damageBuff = garterexBuffManager.GetBuff<garterexBuff_Damage>(DebuffDuration);
			damageBuff.DamagePerSecond = DebuffDamagePerSecond;
			damageBuff.AwakeDamage = 0f;
			otherPawn.GetBuff<garterexBuff_Damage>(damageBuff);

			var poisonBuff = garterexBuffManager.GetBuff<garterexBuff_PoisonGreen>(DebuffDuration);
			otherPawn.GetBuff<garterexBuff_PoisonGreen>(poisonBuff);
		};

		Owner.PauseMpRecovery = true;

		_ao = AudioController.Play ("JellyFishJet");
		if (_ao) {
			_ao.gameObject.AddComponent<TimeScaleAudioObject> ();
		}
	}

	protected override bool OnUpdateBuff(float deltaTime) {
		var angle = Vector2.Angle (Owner.Weapon.LastWeaponHeadVelocity, -(Vector2)Owner.Weapon.transform.right);
		// Acceleration doubles while the head moves against the jet (over 90 degrees) or slower
		// than 1; e.g. Acc 6 at 0.02 s adds 0.24 instead of 0.12.
		if (angle > 90 || Owner.Weapon.LastWeaponHeadVelocityMagnitude < 1) {
			_startVelocityMagnitude += Acc * 2 * deltaTime;
		} else {
			_startVelocityMagnitude += Acc * deltaTime;
		}

		// Clamp keeps speed in ±MaxVel, covering a negative start.
		_startVelocityMagnitude = Mathf.Clamp (_startVelocityMagnitude, -MaxVel, MaxVel);
		// Weapon velocity is overwritten each update, not added to.
		Owner.Weapon.Rigidbody.velocity = -(Vector2)Owner.Weapon.transform.right * _startVelocityMagnitude;

		// Cost scales with frame time: 20 per second costs 0.4 at 0.02 s.
		Owner.ChangeMp (-MpCostPerSecond * deltaTime, -1);

		if (Owner.CurrentMp <= 0) {
			return true;
		}

		if (OverCallback ()) {
			return true;
		}

		return false;
	}

	protected override void OnDestroyBuff() {
		Owner.Weapon.Rigidbody.velocity = Owner.Weapon.Rigidbody.velocity * 0.5f;
		Owner.Rigidbody.velocity = Owner.Rigidbody.velocity * 0.5f;

		_effect.StopAndWaitForDespawn (0f);
		Owner.PauseMpRecovery = false;

		if (_ao) {
			_ao.Stop ();
		}
	}

	public override bool CanJoinIn (garterexPawn pawn) {
		return true;
	}

	public override BuffType GetBuffType () {
		return BuffType.DiscardSelf;
	}
}
