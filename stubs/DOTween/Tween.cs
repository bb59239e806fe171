// Stands in for DOTween (DG.Tweening): the tween, tweener and sequence types, their enums and callbacks.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate void TweenCallback<in T>(T value);

    // Restart (the default) is the stand-in's own.
    public enum LoopType { Restart = 0, Yoyo = 1 }

    // Normal is what the engine ticks every frame (host's part).
    public enum UpdateType { Normal = 0, Fixed = 2 }

    // OutQuad (the default ease) is the stand-in's own.
    public enum Ease { Linear = 1, InQuad = 5, OutQuad = 6, InOutQuad = 7, InCubic = 8, OutCubic = 9 }

    public abstract class Tween
    {
        internal const float Eps = 1e-5f;
        public float timeScale = 1f;
        internal object target;
        internal float duration, delay, elapsedDelay, position;
        internal int loops = 1, completedLoops;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal UpdateType updateType;
        internal bool active = true, started, complete, speedBased;
        internal Sequence sequence;
        internal TweenCallback onComplete, onUpdate, onStepComplete;

        internal Tween()
        {
            TweenManager.Add(this);
        }

        internal abstract void Startup();

        internal abstract void Render(float pos, bool backwards, bool callbacks);

        internal virtual void Rewind(bool render)
        {
        }

        internal virtual bool TargetGone()
        {
            return target is UnityEngine.Object o && !o;
        }

        internal virtual void Die()
        {
            active = false;
        }

        internal void Start()
        {
            started = true;
            Startup();
        }

        // Top-level tick: delay, then loops, firing callbacks as they are crossed.
        internal void Advance(float dt)
        {
            if (!started)
            {
                elapsedDelay += dt;
                if (elapsedDelay + Eps < delay)
                    return;
                dt = Math.Max(0f, elapsedDelay - delay);
                Start();
            }
            while (active)
            {
                bool back = loopType == LoopType.Yoyo && (completedLoops & 1) == 1;
                float left = duration - position;
                if (dt + Eps < left)
                {
                    position += dt;
                    Render(position, back, true);
                    if (active)
                        onUpdate?.Invoke();
                    return;
                }
                dt = Math.Max(0f, dt - left);
                position = duration;
                Render(duration, back, true);
                if (active)
                    onUpdate?.Invoke();
                completedLoops++;
                if (active)
                    onStepComplete?.Invoke();
                if (!active)
                    return;
                if (loops >= 0 && completedLoops >= loops)
                {
                    Finish();
                    return;
                }
                position = 0f;
                Rewind(loopType == LoopType.Restart);
                if (duration <= Eps)
                    return;
            }
        }

        // Nested tick: the owning sequence sets the time since this tween's place in it.
        internal void Goto(float t)
        {
            t -= delay;
            if (t < 0f)
            {
                if (!started)
                    return;
                t = 0f;
            }
            if (!started)
                Start();
            int n = loops < 1 ? 1 : loops;
            int loop = duration > 0f ? Math.Min((int)((t + Eps) / duration), n - 1) : n - 1;
            float p = duration > 0f ? Math.Clamp(t - loop * duration, 0f, duration) : 0f;
            Render(p, loopType == LoopType.Yoyo && (loop & 1) == 1, true);
            onUpdate?.Invoke();
            if (t + Eps >= n * duration && !complete)
            {
                complete = true;
                onComplete?.Invoke();
            }
        }

        internal void Finish()
        {
            complete = true;
            onComplete?.Invoke();
            Die();
        }

        internal void Kill(bool complete)
        {
            if (sequence != null)
                return;
            if (complete && active && !this.complete)
            {
                try
                {
                    if (!started)
                        Start();
                    int last = loops < 0 ? completedLoops : loops - 1;
                    Render(duration, loopType == LoopType.Yoyo && (last & 1) == 1, false);
                    if (active)
                        onStepComplete?.Invoke();
                    if (active)
                        Finish();
                }
                catch (Exception e)
                {
                    TweenManager.Log(e);
                }
            }
            Die();
        }

        internal static float Evaluate(Ease e, float t)
        {
            switch (e)
            {
                case Ease.Linear: return t;
                case Ease.InQuad: return t * t;
                case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: return 1f - (1f - t) * (1f - t) * (1f - t);
                default: return 1f - (1f - t) * (1f - t);
            }
        }
    }

    public abstract class Tweener : Tween
    {
        internal abstract void SetFrom(bool relative);
    }

    public sealed class Sequence : Tween
    {
        internal sealed class Item
        {
            internal float at, length;
            internal Tween tween;
            internal TweenCallback callback;
            internal bool done;
        }

        internal readonly List<Item> items = new List<Item>();

        internal Sequence()
        {
            ease = Ease.Linear;
        }

        internal void Add(Tween t, TweenCallback callback, float length)
        {
            items.Add(new Item { at = duration, length = length, tween = t, callback = callback });
            duration += length;
        }

        internal override void Startup()
        {
        }

        internal override void Render(float pos, bool backwards, bool callbacks)
        {
            if (duration > 0f)
                pos = Evaluate(ease, pos / duration) * duration;
            if (backwards)
            {
                pos = duration - pos;
                for (int i = items.Count - 1; i >= 0; i--)
                    if (items[i].tween != null && items[i].tween.started)
                        items[i].tween.Goto(Math.Clamp(pos - items[i].at, 0f, items[i].length));
                return;
            }
            for (int i = 0; i < items.Count && active; i++)
            {
                Item it = items[i];
                if (it.at > pos + Eps)
                    break;
                if (it.done)
                    continue;
                if (it.tween == null)
                {
                    it.done = true;
                    if (callbacks)
                        it.callback?.Invoke();
                }
                else
                {
                    float local = Math.Min(pos - it.at, it.length);
                    it.tween.Goto(local);
                    it.done = local + Eps >= it.length;
                }
            }
        }

        internal override void Rewind(bool render)
        {
            for (int i = items.Count - 1; i >= 0; i--)
            {
                Tween t = items[i].tween;
                items[i].done = false;
                if (t == null)
                    continue;
                t.complete = false;
                if (render && t.started)
                {
                    t.Rewind(true);
                    t.Render(0f, false, false);
                }
            }
        }

        internal override bool TargetGone()
        {
            foreach (Item it in items)
                if (it.tween != null && !it.done && it.tween.TargetGone())
                    return true;
            return false;
        }

        internal override void Die()
        {
            base.Die();
            foreach (Item it in items)
                it.tween?.Die();
        }
    }
}
