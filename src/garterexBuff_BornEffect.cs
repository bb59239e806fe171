/*
 * A spawn-in buff that hides its owner during a spawn effect and then grows it back into play. On
 * awake it starts a coroutine on the owner that parks the body far below, shrinks the weapon,
 * turns on NoHurt and NoHit, and switches off physics and colliders. After LifeTime -
 * TweenDuration it restores physics and tweens colliders, weapon and body up to full scale over
 * TweenDuration, then clears both flags. OnUpdateBuff returns false, so only the timer ends the
 * buff, and the coroutine runs on the owner rather than on the buff.
 */
using DG.Tweening;
using UnityEngine;
using System.Collections;

public class garterexBuff_BornEffect : garterexBuff
{
    private garterexHitBackExplosion _effect;

    public float TweenDuration = 0.3f;

    public bool HitBack = true;

    public override garterexBuff.BuffType GetBuffType()
    {
        return BuffType.DiscardSelf;
    }

    protected override void OnAwakeBuff()
    {
        Owner.StartCoroutine(Work());
    }

    protected override bool OnUpdateBuff(float deltaTime)
    {
        return false;
    }

    protected override void OnDestroyBuff()
    {

    }

    IEnumerator Work()
    {
        // The spawn effect is given the hidden phase as its duration, so it covers the owner until
        // the grow-in starts.
        _effect= garterexPawnManager.Instance.PlaySpawnEffect(Owner.transform.position, LifeTime - TweenDuration, Owner, HitBack);

        // The presentation is moved 999 units down instead of being deactivated; it is moved back
        // to the origin before the grow-in.
        Owner.Presentation.transform.localPosition = Vector3.down * 999;
        Owner.Weapon.transform.localScale= Vector3.zero ;

        Owner.NoHurt = true;
        Owner.NoHit = true;

        Owner.Rigidbody.simulated = false;
        Owner.Weapon.Rigidbody.simulated = false;
        foreach (var c in Owner.AllCollider)
        {
            c.gameObject.SetActive(false);
        }

        // Example: LifeTime 1.5 and TweenDuration 0.3 keep the owner hidden for 1.2 seconds and
        // then grow it over 0.3 seconds.
        yield return TimeScaleTree.WaitForSeconds(LifeTime - TweenDuration, TimeScaleTree.ScaleType.General);

        Owner.Rigidbody.simulated = true;
        Owner.Weapon.Rigidbody.simulated = true;
        foreach (var c in Owner.AllCollider)
        {
            c.gameObject.SetActive(true);
            // Colliders start at zero scale and grow on the fixed update, so the physics shapes
            // expand in step with the simulation.
            c.transform.localScale = Vector3.zero;
            TimeScaleDOTween.DOScale(TimeScaleTree.ScaleType.General, c.transform, Vector3.one,TweenDuration).SetUpdate(UpdateType.Fixed);
        }

        TimeScaleDOTween.DOScale(TimeScaleTree.ScaleType.General, Owner.Weapon.transform, Vector3.one, TweenDuration).SetUpdate(UpdateType.Fixed);
        Owner.Presentation.transform.localScale = Vector3.zero;
        Owner.Presentation.transform.localPosition = Vector3.zero;
        TimeScaleDOTween.DOScale(TimeScaleTree.ScaleType.General, Owner.Presentation.transform, Vector3.one, TweenDuration);

        yield return TimeScaleTree.WaitForSeconds(TweenDuration, TimeScaleTree.ScaleType.General);

        // Invulnerability lasts until the grow-in tweens have had their full duration.
        Owner.NoHit = false;
        Owner.NoHurt = false;
    }
}
