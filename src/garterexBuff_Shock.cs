/*
 * Shows a shock effect and sound on the owner's body and sets the owner's face to Sad while held.
 * Destroy resets the face and stops the effect and sound.
 */
using UnityEngine;
using DG.Tweening;

public class garterexBuff_Shock : garterexBuff {
    protected a3EffectObject _effect;
	AudioObject			_ao;

    protected override void OnAwakeBuff() {
        _effect = a3EffectPool.Spawn("Shock", Owner.Presentation.BodyRenderer.bounds.center, Quaternion.identity, Owner.transform);
		// Second argument is passed as 1 here and -1 when the face is reset.
		Owner.Presentation.FacePresentation.SetLayer1 (a3FacePresentation.PawnFaceTypeLayer1.Sad, 1f);

		_ao = AudioController.Play ("Shock");
		if (_ao) {
			_ao.gameObject.AddComponent<TimeScaleAudioObject> ();
		}
    }

    protected override bool OnUpdateBuff(float deltaTime) {
        return false;
    }

    protected override void OnDestroyBuff() {
		Owner.Presentation.FacePresentation.SetLayer1 (a3FacePresentation.PawnFaceTypeLayer1.None, -1f);
        _effect.StopAndWaitForDespawn(0f);
		if(_ao) {
			_ao.Stop ();
		}
    }

    public override BuffType GetBuffType() {
        return BuffType.AddLifeTime2Old;
    }
}
