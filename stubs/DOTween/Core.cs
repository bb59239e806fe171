// Stands in for DOTween's core (DG.Tweening.Core): value tweeners, getter/setter delegates and the tween manager.
using System;
using System.Collections.Generic;
using DG.Tweening.Plugins.Options;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    // T2 is always T1 here; the value is eased from start to end and handed to the setter.
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct, IPlugOptions
    {
        internal DOGetter<T1> getter;
        internal DOSetter<T1> setter;
        internal T1 startValue, endValue;
        internal bool fromSet;
        internal Func<T1, T1, float, T1> lerp;
        internal Func<T1, T1, float> distance;
        internal Func<T1, T1, T1> add;

        internal TweenerCore(object target, DOGetter<T1> getter, DOSetter<T1> setter, T1 endValue, float duration,
            Func<T1, T1, float, T1> lerp, Func<T1, T1, float> distance, Func<T1, T1, T1> add)
        {
            this.target = target;
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
            this.lerp = lerp;
            this.distance = distance;
            this.add = add;
        }

        internal override void SetFrom(bool relative)
        {
            T1 current = getter();
            startValue = relative && add != null ? add(current, endValue) : endValue;
            endValue = current;
            fromSet = true;
            setter(startValue);
        }

        internal override void Startup()
        {
            if (!fromSet)
                startValue = getter();
            if (speedBased)
                duration = duration > 0f ? distance(startValue, endValue) / duration : 0f;
        }

        internal override void Render(float pos, bool backwards, bool callbacks)
        {
            float t = duration > 0f ? pos / duration : 1f;
            setter(lerp(startValue, endValue, Evaluate(ease, backwards ? 1f - t : t)));
        }
    }

    // Keeps every playing top-level tween; the engine calls Update (host's part).
    internal static class TweenManager
    {
        static readonly List<Tween> tweens = new List<Tween>();

        internal static void Add(Tween t)
        {
            tweens.Add(t);
        }

        internal static void Update(UpdateType type, float deltaTime)
        {
            foreach (Tween t in tweens.ToArray())
            {
                if (!t.active || t.sequence != null || t.updateType != type)
                    continue;
                try
                {
                    if (t.TargetGone())
                        t.Die();
                    else
                        t.Advance(deltaTime * t.timeScale);
                }
                catch (Exception e)
                {
                    Log(e);
                    t.Die();
                }
            }
            tweens.RemoveAll(t => !t.active || t.sequence != null);
        }

        internal static int Kill(Func<Tween, bool> match, bool complete)
        {
            int n = 0;
            foreach (Tween t in tweens.ToArray())
            {
                if (t.active && t.sequence == null && match(t))
                {
                    n++;
                    t.Kill(complete);
                }
            }
            return n;
        }

        internal static void Log(Exception e)
        {
            UnityEngine.Debug.Log("DOTween safe mode: tween killed after " + e);
        }
    }
}
