/*
 * Surrounds the owner's head with a looping particle aura. Any other pawn the particles touch gets
 * a 1 s garterexBuff_Damage at 9 damage per second and a 1 s garterexBuff_PoisonGreen. The effect
 * and its looping sound are stopped on destroy.
 */
using UnityEngine;

public class garterexBuff_JellyFishAura : garterexBuff {
	public const float	DebuffDuration = 1f;
	public const float	DebuffDamagePerSecond = 9;

	a3EffectObject		_effect;
	garterexParticleCollision _collision;
	AudioObject			_ao;

	protected override void OnAwakeBuff() {
		// Effect is parented to the head renderer so it follows the head.
		_effect = a3EffectPool.Spawn ("JellyFishAura", Owner.Presentation.HeadRenderer.bounds.center, Quaternion.identity, Owner.Presentation.HeadRenderer.transform);
		_collision = _effect.GetComponent<garterexParticleCollision> ();
		_collision.OnTriggerEnter = (other) => {
			// Hit collider is resolved to its pawn through the a3Collider root.
			var otherPawn = other.GetComponent<a3Collider>().Root.GetComponent<garterexPawn>();
			// Owner is skipped so the aura never poisons itself.
			if(otherPawn == Owner) {
				return;
			}

			var damageBuff = garterexBuffManager.GetBuff<garterexBuff_Damage>(DebuffDuration);
			// No upfront hit; only the per-second drain applies.
			damageBuff.AwakeDamage = 0f;
			damageBuff.DamagePerSecond = DebuffDamagePerSecond;
			otherPawn.GetBuff<garterexBuff_Damage>(damageBuff);

			var poisonBuff = garterexBuffManager.GetBuff<garterexBuff_PoisonGreen>(DebuffDuration);
			otherPawn.GetBuff<garterexBuff_PoisonGreen>(poisonBuff);
		};

		_ao = AudioController.Play ("JellyFishAura");
		if (_ao) {
			// Extra component added to the sound object, presumably tying it to time scale.
			_ao.gameObject.AddComponent<TimeScaleAudioObject> ();
		}
	}

	protected override bool OnUpdateBuff(float deltaTime) {
		return false;
	}

	protected override void OnDestroyBuff() {
		_effect.StopAndWaitForDespawn (0f);

		if (_ao) {
			_ao.Stop ();
		}
	}

	public override bool CanJoinIn (garterexPawn pawn) {
		return true;
	}
}
