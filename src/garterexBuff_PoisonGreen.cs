/*
 * Shows a green poison effect at the owner's body center, parented to the owner, while the buff is
 * held.
 */
using UnityEngine;
using DG.Tweening;

public class garterexBuff_PoisonGreen : garterexBuff {
	protected a3EffectObject	_effect;

	protected override void OnAwakeBuff() {
		_effect = a3EffectPool.Spawn ("PoisonGreen", Owner.Presentation.BodyRenderer.bounds.center, Quaternion.identity, Owner.transform);
	}

	protected override bool OnUpdateBuff(float deltaTime) {
		return false;
	}

	protected override void OnDestroyBuff() {
		_effect.StopAndWaitForDespawn (0f);
	}

	public override BuffType GetBuffType() {
		return BuffType.AddLifeTime2Old;
	}
}
