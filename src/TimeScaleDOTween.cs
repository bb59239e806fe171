/*
 * Ties DOTween tweens to the game's TimeScaleTree scales. Each static factory creates a tween
 * through DOTween and registers it, with a ScaleType, in the list of the single static instance.
 * Update then walks that list, drops tweens that are no longer active, and copies the matching
 * TimeScaleTree scale into each remaining tween's timeScale. A TimeScaleDOTween must have run
 * Awake before any factory is called, because registration goes through the static instance.
 */
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using System.Collections.Generic;

public class TimeScaleDOTween : MonoBehaviour
{
    /// <summary>
    /// Set by Awake; if several exist, the last one to wake receives all later registrations.
    /// </summary>
    private static TimeScaleDOTween instance;

    private struct SData
    {
        public Tween Tween;
        public TimeScaleTree.ScaleType Type;
    }

    /// <summary>
    /// Registration pairs kept in the order their tweens were created; an entry stays until its
    /// tween stops being active.
    /// </summary>
    private readonly List<SData> mSDatas = new List<SData>();




    #region Public Properties
    public static TimeScaleDOTween Instance
    {
        get { return instance; }
    }
    #endregion




    // Use this for initialization
    void Awake()
    {
        instance = this;
    }

    // Update is called once per frame
	void Update () {
        // Walks backwards so that RemoveAt does not shift the entries still to be visited.
        for (int i = mSDatas.Count - 1; i >= 0; i--)
	    {
	        if (!mSDatas[i].Tween.IsActive())
	        {
	            mSDatas.RemoveAt(i);
	        }
	        else
	        {
	            switch (mSDatas[i].Type)
	            {
                    case TimeScaleTree.ScaleType.General:
                        // The scale is read again every frame, so a tween follows later changes to
                        // TimeScaleTree; a new tween keeps its own timeScale until this loop first
                        // reaches it.
                        mSDatas[i].Tween.timeScale = TimeScaleTree.GeneralScale;
                        break;
                    case TimeScaleTree.ScaleType.Moment:
                        mSDatas[i].Tween.timeScale = TimeScaleTree.MomentScale;
                        break;
                    case TimeScaleTree.ScaleType.SlowMotion:
                        mSDatas[i].Tween.timeScale = TimeScaleTree.SlowMotionScale;
                        break;
                    case TimeScaleTree.ScaleType.Pause:
                        mSDatas[i].Tween.timeScale = TimeScaleTree.PauseScale;
                        break;
                    default:
                        // A ScaleType value with no case ends this Update with an exception, so
                        // the entries after it are not rescaled that frame.
                        throw new System.ArgumentOutOfRangeException();
	            }
	        }
	    }
	}

    #region Public Method

    public static Sequence Sequence(TimeScaleTree.ScaleType type)
    {
        Sequence sequence = DOTween.Sequence();

        TweenTimeScaleType(sequence, type);

        return sequence;
    }


    public static Tweener Float(TimeScaleTree.ScaleType type, float from, float to, float duration,TweenCallback<float> onVirtualUpdate)
    {
        Tweener tweener = DOVirtual.Float(from, to, duration, onVirtualUpdate);

        TweenTimeScaleType(tweener, type);

        return tweener;
    }

    public static Tween DelayedCall(TimeScaleTree.ScaleType type, float delay, TweenCallback callback)
    {
        // The true argument makes the delay run on unscaled time, so Time.timeScale has no effect
        // and only the registered per-tween scale can slow or stop it.
        Tween tween = DOVirtual.DelayedCall(delay, callback,true);

        TweenTimeScaleType(tween, type);

        return tween;
    }

    public static Tweener DOOrthoSize(TimeScaleTree.ScaleType type,Camera target, float endValue, float duration)
    {
        Tweener t = target.DOOrthoSize(endValue, duration);

        TweenTimeScaleType(t, type);

        return t;
    }

    public static Tweener DOLocalMove(TimeScaleTree.ScaleType type,Transform target, Vector3 endValue, float duration, bool snapping = false)
    {
        Tweener t = target.DOLocalMove(endValue, duration,snapping);

        TweenTimeScaleType(t, type);

        return t;
    }

    public static Tweener DOScale(TimeScaleTree.ScaleType type, Transform target , Vector3 endValue, float duration)
    {
        Tweener t = target.DOScale(endValue, duration);

        TweenTimeScaleType(t, type);

        return t;
    }

    public static Tweener DOLocalMoveX(TimeScaleTree.ScaleType type,Transform target, float endValue, float duration, bool snapping = false)
    {
        Tweener t = target.DOLocalMoveX(endValue, duration, snapping);

        TweenTimeScaleType(t, type);

        return t;
    }

    public static Tweener DOLocalMoveY(TimeScaleTree.ScaleType type, Transform target, float endValue, float duration, bool snapping = false)
    {
        Tweener t = target.DOLocalMoveY(endValue, duration, snapping);

        TweenTimeScaleType(t, type);

        return t;
    }

    public static Tweener DOMoveY(TimeScaleTree.ScaleType type, Transform target, float endValue, float duration, bool snapping = false)
    {
        Tweener t = target.DOMoveY(endValue, duration, snapping);

        TweenTimeScaleType(t, type);

        return t;
    }

    public static Tweener DOMove(TimeScaleTree.ScaleType type, Transform target, Vector3 endValue, float duration, bool snapping = false)
    {
        Tweener t = target.DOMove(endValue, duration, snapping);

        TweenTimeScaleType(t, type);

        return t;
    }

    public static Tweener DOFade(TimeScaleTree.ScaleType type, SpriteRenderer target, float endValue, float duration)
    {
        Tweener t = target.DOFade(endValue, duration);

        TweenTimeScaleType(t, type);

        return t;
    }

    public static Tweener DOColor(TimeScaleTree.ScaleType type, SpriteRenderer target, Color endValue, float duration)
    {
        Tweener t = target.DOColor(endValue, duration);

        TweenTimeScaleType(t, type);

        return t;
    }

    public static Tweener To(TimeScaleTree.ScaleType type, System.Func<float> getter, System.Action<float> setter, float endValue, float duration)
    {
        // The delegates are wrapped in lambdas because DOTween.To expects its own getter and
        // setter delegate types.
        var t = DOTween.To(() => getter(), f => setter(f), endValue, duration);

        TweenTimeScaleType(t, type);

        return t;
    }

    #endregion



    #region Private Method
    /// <summary>
    /// Each call adds a new entry without looking for the tween in the list, so a tween passed
    /// twice is rescaled twice per frame, both times to the same value.
    /// </summary>
    private static void TweenTimeScaleType(Tween t, TimeScaleTree.ScaleType type)
    {
        var sData = new SData();

        sData.Tween = t;
        sData.Type = type;

        instance.mSDatas.Add(sData);
    }
    #endregion
}
