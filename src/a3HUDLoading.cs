/*
 * Shows or hides a UI element by tweening the dissolve amount of its UIDissolve component on the
 * Moment time scale. A ShowOrHide call first kills an earlier tween that is still playing, then
 * tweens from the current amount. Reversing halfway therefore carries on from where the effect
 * stands. After a hide finishes, the dissolve direction is randomized again for the next cycle.
 */
using System;
using EvroVel.UIDissolve;
using DG.Tweening;
using UnityEngine;

public class a3HUDLoading : MonoBehaviour
{
    private UIDissolve dissolve;

    [NonSerialized]
    public float ShowFadeTime = 0.7f;

    [NonSerialized]
    public float HideFadeTime = 0.5f;

    private Tweener cachedTweener;


    public Tweener CachedTweener
    {
        get
        {
            return this.cachedTweener;
        }
    }


    private void Awake()
    {
        this.dissolve = base.GetComponent<UIDissolve>();
        this.dissolve.DissolveOffsetDir = UnityEngine.Random.insideUnitCircle.normalized;
    }


    public void ShowOrHide(bool showOrHide, float delay = 0f, float fadeTimeMultiplier = 1f, Action onComplete = null)
    {
        if (this.cachedTweener != null && this.cachedTweener.IsPlaying())
        {
            this.cachedTweener.Kill(false);
        }
        // Hiding drives the amount to 1.3 and showing drives it to -0.08. The fade time is scaled
        // by the multiplier, so a hide with a multiplier of 2 takes 0.5 × 2 = 1 second.
        float targetDissolveAmount = (!showOrHide) ? 1.3f : -0.08f;
        float fadeTime = (!showOrHide) ? this.HideFadeTime : this.ShowFadeTime;
        fadeTime *= fadeTimeMultiplier;
        this.cachedTweener = TimeScaleDOTween.Float(TimeScaleTree.ScaleType.Moment, this.dissolve.DissolveAmount, targetDissolveAmount, fadeTime, delegate(float t)
        {
            this.dissolve.DissolveAmount = t;
            this.dissolve.Refresh();
        }).SetDelay(delay).SetEase(DG.Tweening.Ease.Linear).OnComplete(delegate()
        {
            if (!showOrHide)
            {
                this.dissolve.DissolveOffsetDir = UnityEngine.Random.insideUnitCircle.normalized;
            }
            if (onComplete != null)
            {
                onComplete();
            }
        });
    }
}
