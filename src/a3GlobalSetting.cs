/*
 * Holds two ink-sprite components. a3GlobalSetting is a singleton that also runs in edit mode; it
 * holds one setting per sprite category and pushes global shader textures and a slow UV time each
 * frame. a3InkSpriterMkIIIRenderer, one per sprite, looks up its setting by SpriteType and
 * animates per-renderer material properties. It alternates two randomized UV offset pairs every
 * InkFadeCycle of Moment time and cross-fades between them. It also tints the sprite with a
 * multiplier that can be tweened.
 */
using System;
using DG.Tweening;
using UnityEngine;
using Random = UnityEngine.Random;

[ExecuteInEditMode]
public class a3GlobalSetting : MonoBehaviour
{
    [Serializable]
    public class InkSpriteSetting
    {
        /// <summary>
        /// The length of one half cycle in Moment seconds. The renderer divides by it, and the
        /// Range keeps Inspector values above zero.
        /// </summary>
        [Range(0.01f, 0.5f)]
        public float InkFadeCycle = 0.1f;

        [Range(0f, 0.3f)]
        public float DistortionStrength = 0.075f;

        [Range(0f, 2f)]
        public float Tilling = 1f;
    }

    public Texture2D InkSpriteDistortionTexture;
    public float InkSpriteDistortionTextureScale = 1f;

    public InkSpriteSetting Head;
    public InkSpriteSetting Body;
    public InkSpriteSetting Hat;
    public InkSpriteSetting Weapon;
    public InkSpriteSetting Shadow;
    public InkSpriteSetting Select;
    public InkSpriteSetting StartWord;
    public InkSpriteSetting HeadShiver;
    public InkSpriteSetting BodyShiver;

    static a3GlobalSetting instance;

    public static a3GlobalSetting Instance
    {
        get { return instance; }
    }

    public Color P1Color;
    public Color P2Color;

    public Texture BasePatternTexture;

    private void Awake()
    {
        // Renderers read their settings through this instance, so it must exist before they
        // update.
        instance = this;
    }

    void Start()
    {

    }
    void OnEnable()
    {
    }

    void Update()
    {
        Shader.SetGlobalTexture("_GlobalDistortion", InkSpriteDistortionTexture);
        Shader.SetGlobalFloat("_GlobalDistortionScale", InkSpriteDistortionTextureScale);
        Shader.SetGlobalTexture("_BackgroundTexture", BasePatternTexture);

        // Driven by the General clock, so it halts with that branch and reads 0 while no
        // TimeScaleTree exists.
        Shader.SetGlobalFloat("_StaticInkUvTime", TimeScaleTree.GeneralTimeSinceLoad * 0.015f);
    }
}

[RequireComponent(typeof(SpriteRenderer))]
public class a3InkSpriterMkIIIRenderer : MonoBehaviour
{
    public enum InkSpriteType
    {
        Head, 
        Body, 
        Hat,
        Weapon,
        Shadow,
        Select,
        StartWord,
        Custom,
        BodyShiver,
        HeadShiver,
    }

    public a3GlobalSetting.InkSpriteSetting CustomInkSpriteSetting;

    public InkSpriteType SpriteType;

    float time;

    bool lastLayer;

    const float offsetRandomFactor = 10f;
    Vector4 offsetRandom;

    /// <summary>
    /// Ramps from 0 to 1 or from 1 to 0 across each half cycle, depending on lastLayer.
    /// </summary>
    [Range(0, 1)]
    float lerp01To23 = 0.5f;

    public bool InkShake = true;

    private SpriteRenderer sprInk;

    public Color Multiplier = Color.white;

    Color cacheColor;

    private MaterialPropertyBlock mpb;

    public void SetColorMultiplier(Color m)
    {
        Multiplier = m;
        RefreshColor();
    }
    public void SetColorMultiplierAlpha(float m)
    {
        Multiplier.a = m;
        SetColorMultiplier(Multiplier);
    }

    public void MultiplierFadeTo(TimeScaleTree.ScaleType t, float toAlpha, float duration, float delay = 0f)
    {
        // A running fade is killed first, so two tweens never fight over the alpha.
        if (fadeTween != null && fadeTween.IsActive())
        {
            fadeTween.Kill();
            fadeTween = null;
        }
        // Reads and writes Multiplier.a through SetColorMultiplierAlpha, starting after the delay.
        fadeTween = TimeScaleDOTween.To(t, () => Multiplier.a, SetColorMultiplierAlpha, toAlpha, duration).SetDelay(delay);
    }

    public void RefreshColor()
    {
        // Uses the base color cached in Awake, so the multiplier is applied afresh rather than
        // stacked.
        if(sprInk)
            sprInk.color = cacheColor * Multiplier;
    }

    private void Awake()
    {
        RefreshCacheSpriteColor();
    }

    /// <summary>
    /// Call this again after the sprite's color is changed elsewhere; otherwise RefreshColor
    /// restores the old base.
    /// </summary>
    public void RefreshCacheSpriteColor()
    {
        sprInk = GetComponent<SpriteRenderer>();
        cacheColor = sprInk.color;
    }

    void OnEnable()
    {
        mpb = new MaterialPropertyBlock();
    }

    void Start()
    {
    }

    DG.Tweening.Tweener fadeTween;

    void Update()
    {
        if (!sprInk) return;

        // With InkShake off, the ink stops animating, though the color calls still work.
        if (!InkShake)
            return;

        a3GlobalSetting.InkSpriteSetting setting;
        switch (SpriteType)
        {
            case InkSpriteType.Head:
                setting = a3GlobalSetting.Instance.Head;
                break;
            case InkSpriteType.Body:
                setting = a3GlobalSetting.Instance.Body;
                break;
            case InkSpriteType.Hat:
                setting = a3GlobalSetting.Instance.Hat;
                break;
            case InkSpriteType.Weapon:
                setting = a3GlobalSetting.Instance.Weapon;
                break;
            case InkSpriteType.Shadow:
                setting = a3GlobalSetting.Instance.Shadow;
                break;
            case InkSpriteType.Select:
                setting = a3GlobalSetting.Instance.Select;
                break;
            case InkSpriteType.StartWord:
                setting = a3GlobalSetting.Instance.StartWord;
                break;
            case InkSpriteType.Custom:
                setting = CustomInkSpriteSetting;
                break;
            case InkSpriteType.HeadShiver:
                setting = a3GlobalSetting.Instance.HeadShiver;
                break;
            case InkSpriteType.BodyShiver:
                setting = a3GlobalSetting.Instance.BodyShiver;
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        // Runs on the Moment clock, so the ink freezes when that branch's valve is closed.
        time += TimeScaleTree.MomentDeltaTime;
        if (time > setting.InkFadeCycle)
        {
            // The overshoot is dropped, and lerp01To23 keeps its value for this frame.
            time = 0f;
            lastLayer = !lastLayer;
            // xy is re-rolled when lastLayer turns true and zw when it turns false, so each flip
            // renews one pair.
            if (lastLayer)
            {
                var r = offsetRandomFactor;
                offsetRandom.x = UnityEngine.Random.Range(-r, r);
                offsetRandom.y = UnityEngine.Random.Range(-r, r);
            }
            else
            {
                var r = offsetRandomFactor;
                offsetRandom.z = UnityEngine.Random.Range(-r, r);
                offsetRandom.w = UnityEngine.Random.Range(-r, r);
            }
        }
        else
        {
            // Example: a cycle of 0.1 and a time of 0.025 give 0.25. lerp01To23 is then 0.75 while
            // lastLayer is true, and 0.25 otherwise.
            float tLerp01 = Mathf.Clamp01(time / setting.InkFadeCycle);
            if (lastLayer)
            {
                lerp01To23 = 1 - tLerp01;
            }
            else
            {
                lerp01To23 = tLerp01;
            }
        }

        // The property block is written only on even frames, which halves this cost.
        if (Time.frameCount % 2 == 0)
        {
            // Reading the current block first keeps other properties already set on it.
            sprInk.GetPropertyBlock(mpb);
            mpb.SetVector("_RandomUvOffset", offsetRandom);
            mpb.SetFloat("_Lerp01To23", lerp01To23);
            mpb.SetFloat("_DistortionStrength", setting.DistortionStrength);
            mpb.SetFloat("_Tilling", setting.Tilling);
            sprInk.SetPropertyBlock(mpb);
        }
    }
}
