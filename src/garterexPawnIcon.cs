/*
 * Draws a pawn icon in three layers: an icon mesh, an ink border and an optional mask. Each frame,
 * every layer's color eases towards the color set for CurrentState, and its alpha is multiplied by
 * a shared fade factor. FadeIn snaps all three colors to their targets and tweens the fade from 0
 * to 1, while FadeOut tweens it back down to 0. Starting a fade kills the tween from the previous
 * fade, so only the newest one writes the factor.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class garterexPawnIcon:MonoBehaviour
{
    public ColorPack IconColor;

    public ColorPack BorderColor;

    public ColorPack MaskColor;

    public MeshRenderer IconRenderer;

    public a3InkSpriterMkIIIRenderer BorderRenderer;

    public SpriteRenderer MaskRenderer;

    public enum State
    {
        On,
        Off,
        Lock,
    }

    public State CurrentState = State.Off;

    void Update()
    {
        // MoveTowards limits the step by 4D color distance, so with a deltaTime of 0.02 each color
        // moves at most 0.06 per frame.
        IconColor.Update(CurrentState, TimeScaleTree.GeneralDeltaTime, false);
        BorderColor.Update(CurrentState, TimeScaleTree.GeneralDeltaTime, false);
        MaskColor.Update(CurrentState, TimeScaleTree.GeneralDeltaTime, false);

        ApplyColor();
    }

    void ApplyColor()
    {
        var c = IconColor.Current;

        // mPercentageFade starts at 0, so the icon stays fully transparent until a FadeIn tween
        // raises it.
        c.a *= mPercentageFade;

        // Reading material gives this renderer its own material instance, so tinting one icon
        // leaves other icons that share the material unchanged.
        IconRenderer.material.SetColor("_TintColor", c);

        var d = BorderColor.Current;

        d.a *= mPercentageFade;

        BorderRenderer.SetColorMultiplier(d);

        // Only the mask layer is optional; the icon and border renderers are used without a check.
        if (MaskRenderer)
        {
            var e = MaskColor.Current;

            e.a *= mPercentageFade;

            MaskRenderer.color = e;
        }
    }

    public void SetIconTexture(Texture texture)
    {
        IconRenderer.material.mainTexture = texture;
    }

    public void FadeIn(float delay, float duration)
    {
        // Starting the fade at 0 and snapping the colors with instant=true makes the icon appear
        // in its current state's colors instead of easing from its old ones.
        mPercentageFade = 0;

        IconColor.Update(CurrentState, TimeScaleTree.GeneralDeltaTime, true);
        BorderColor.Update(CurrentState, TimeScaleTree.GeneralDeltaTime, true);
        MaskColor.Update(CurrentState, TimeScaleTree.GeneralDeltaTime, true);

        ApplyColor();

        // A fade still pending or running would go on writing the fade value.
        if (null != mFadeTween)
        {
            mFadeTween.Kill();
        }

        var t = TimeScaleDOTween.Float(TimeScaleTree.ScaleType.General, 0, 1, duration, delegate(float f)
        {
            mPercentageFade = f;
        });
        
        // During the delay the fade stays at the 0 set above, so the icon remains hidden until the
        // tween starts.
        t.SetDelay(delay);
        mFadeTween = t;
    }

    public void FadeOut(float delay, float duration)
    {
        if (null != mFadeTween)
        {
            mFadeTween.Kill();
        }

        // This tween starts from 1 whatever the current fade value is, so a half-faded icon
        // returns to full opacity when it begins.
        var t = TimeScaleDOTween.Float(TimeScaleTree.ScaleType.General, 1, 0, duration, delegate(float f)
        {
            mPercentageFade = f;
        });
        t.SetDelay(delay);
        mFadeTween = t;
    }
    float mPercentageFade;

    Tween mFadeTween;


    [Serializable]
    public class ColorPack
    {
        public Color Enable;
        public Color Disable;
        public Color Current;
        public Color Hide;

        /// <summary>
        /// Lock, like any state other than On and Off, maps to Hide; speed is a time step, and the
        /// largest step taken is speed × 3.
        /// </summary>
        public void Update(State state, float speed, bool instant)
        {
            Color color;
            switch (state)
            {
                case State.Off:
                    color = Disable;
                    break;
                case State.On:
                    color = Enable;
                    break;
                default:
                    color = Hide;
                    break;
            }

            if (instant)
            {
                Current = color;
            }
            else
            {
                Current = Vector4.MoveTowards(Current, color, speed * 3);
            }
        }
    }
}
