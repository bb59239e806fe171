// Stands in for DOTween (DG.Tweening): the static entry points, shortcut tweens and the chained settings.
using System;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        public static int KillAll(bool complete = false)
        {
            return TweenManager.Kill(t => true, complete);
        }

        public static Sequence Sequence()
        {
            return new Sequence();
        }

        public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Float(null, getter, setter, endValue, duration);
        }

        internal static TweenerCore<float, float, FloatOptions> Float(object target, DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return new TweenerCore<float, float, FloatOptions>(target, getter, setter, endValue, duration,
                (a, b, t) => a + (b - a) * t, (a, b) => Math.Abs(b - a), (a, b) => a + b);
        }

        internal static TweenerCore<Vector3, Vector3, VectorOptions> Vector(Transform target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration, bool snapping)
        {
            return new TweenerCore<Vector3, Vector3, VectorOptions>(target, getter, setter, endValue, duration,
                (a, b, t) => snapping ? Snap(a + (b - a) * t) : a + (b - a) * t, (a, b) => (b - a).magnitude, (a, b) => a + b);
        }

        // A colour change counts as one unit for speed-based tweens.
        internal static TweenerCore<Color, Color, ColorOptions> Colour(SpriteRenderer target, DOSetter<Color> setter, Color endValue, float duration)
        {
            return new TweenerCore<Color, Color, ColorOptions>(target, () => target.color, setter, endValue, duration,
                Color.Lerp, (a, b) => 1f, null);
        }

        static Vector3 Snap(Vector3 v)
        {
            return new Vector3(MathF.Round(v.x), MathF.Round(v.y), MathF.Round(v.z));
        }
    }

    public static class DOVirtual
    {
        /// <summary>
        /// The ignoreTimeScale argument is ignored in this stub, so the delay advances by whatever
        /// time the host passes to TweenManager.Update, scaled only by the tween's own timeScale.
        /// In DOTween, true (the default) makes the delayed call independent of Unity's time scale.
        /// </summary>
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
        {
            Sequence s = new Sequence();
            s.Add(null, null, delay);
            s.onStepComplete = callback;
            return s;
        }

        public static Tweener Float(float from, float to, float duration, TweenCallback<float> onVirtualUpdate)
        {
            float v = from;
            return DOTween.Float(null, () => v, x => { v = x; onVirtualUpdate(x); }, to, duration);
        }
    }

    public static class ShortcutExtensions
    {
        public static int DOKill(this Component target, bool complete = false)
        {
            return TweenManager.Kill(t => ReferenceEquals(t.target, target), complete);
        }

        public static TweenerCore<float, float, FloatOptions> DOOrthoSize(this Camera target, float endValue, float duration)
        {
            return DOTween.Float(target, () => target.orthographicSize, x => target.orthographicSize = x, endValue, duration);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return DOTween.Vector(target, () => target.localPosition, x => target.localPosition = x, endValue, duration, snapping);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            Vector3 e = target.localPosition;
            e.x = endValue;
            return DOTween.Vector(target, () => target.localPosition, v => { Vector3 p = target.localPosition; p.x = v.x; target.localPosition = p; }, e, duration, snapping);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            Vector3 e = target.localPosition;
            e.y = endValue;
            return DOTween.Vector(target, () => target.localPosition, v => { Vector3 p = target.localPosition; p.y = v.y; target.localPosition = p; }, e, duration, snapping);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return DOTween.Vector(target, () => target.position, x => target.position = x, endValue, duration, snapping);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            Vector3 e = target.position;
            e.y = endValue;
            return DOTween.Vector(target, () => target.position, v => { Vector3 p = target.position; p.y = v.y; target.position = p; }, e, duration, snapping);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Vector(target, () => target.localScale, x => target.localScale = x, endValue, duration, false);
        }
    }

    public static class DOTweenModuleSprite
    {
        public static TweenerCore<Color, Color, ColorOptions> DOColor(this SpriteRenderer target, Color endValue, float duration)
        {
            return DOTween.Colour(target, c => target.color = c, endValue, duration);
        }

        public static TweenerCore<Color, Color, ColorOptions> DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            Color e = target.color;
            e.a = endValue;
            return DOTween.Colour(target, c => { Color p = target.color; p.a = c.a; target.color = p; }, e, duration);
        }
    }

    public static class TweenExtensions
    {
        public static bool IsActive(this Tween t)
        {
            return t.active;
        }

        public static bool IsPlaying(this Tween t)
        {
            return t.active && !t.complete;
        }

        public static void Kill(this Tween t, bool complete = false)
        {
            t.Kill(complete);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static Sequence Append(this Sequence s, Tween t)
        {
            t.sequence = s;
            s.Add(t, null, t.delay + t.duration * Math.Max(1, t.loops));
            return s;
        }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            s.Add(null, callback, 0f);
            return s;
        }

        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            s.Add(null, null, interval);
            return s;
        }

        public static T From<T>(this T t, bool isRelative) where T : Tweener
        {
            t.SetFrom(isRelative);
            return t;
        }

        public static T From<T>(this T t) where T : Tweener
        {
            t.SetFrom(false);
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onUpdate = action;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops < 0 ? -1 : Math.Max(1, loops);
            t.loopType = loopType;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            return t.SetLoops(loops, t.loopType);
        }

        public static T SetSpeedBased<T>(this T t) where T : Tween
        {
            t.speedBased = true;
            return t;
        }

        public static T SetUpdate<T>(this T t, UpdateType updateType) where T : Tween
        {
            t.updateType = updateType;
            return t;
        }
    }
}
