/*
 * Draws a horizontal bar from sliced sprites, with each part shifted left by half its width and a
 * foreground width of Size.x times Value01. Update runs every frame, also in edit mode. It resizes
 * the parts and sets colors: a looping yoyo tween flashes the background while BackgroundAlert is
 * set, and the foreground takes the disable color while ForegroundDisable is set. A midground
 * follows the value slowly, particle effects mark costs and blinking, ShowPunch plays a squash
 * tween, and GetHeadPos reports a point on the foreground's edge.
 */
using System;
using UnityEngine;
using DG.Tweening;
using EvroVel;

[ExecuteInEditMode]
public class garterexSpriteBar : MonoBehaviour
{
    [Range(0f, 1f)]
    public float Value01 = 1f;

    public bool BackgroundAlert = false;

    /// <summary>
    /// The midground's fraction; it trails Value01 in either direction at 0.3 per second of general
    /// time.
    /// </summary>
    private float __mid = 1f;

    public bool ForegroundDisable = false;

    public Vector2 Size = new Vector2(5f, 1f);

    public ParticleSystem BlinkEffect = null;
    public ParticleSystem CostEffect = null;

    public SpriteRenderer Foreground;
    public SpriteRenderer Midground;
    public SpriteRenderer Background;
    public SpriteRenderer Outline;
    private Rigidbody2D _rigidbody;
    private BoxCollider2D _boxCollider2D;

    private Sequence __seq;

    public Color32 BackgroundAlertColor = new Color32(128, 0, 0, 64);
    public Color BackgroundDefaultColor = new Color32(0, 0, 0, 64);
    public Color32 ForegroundDisableColor = new Color32(0, 0, 0, 128);
    public Color ForegroundDefaultColor = new Color32(0, 62, 73, 187);

    private Tweener __alertTweener = null;

    public Rigidbody2D Rigidbody
    {
        get
        {
            return _rigidbody;
        }
    }

    /// <summary>
    /// The components are fetched on each enable. Either may be absent, and RefreshSize checks the
    /// collider before using it.
    /// </summary>
    void OnEnable()
    {
        _rigidbody = GetComponent<Rigidbody2D>();
        _boxCollider2D = GetComponent<BoxCollider2D>();
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        RefreshSize();

        if (this.BackgroundAlert)
        {
            // The tweener is made only once while alerting, so loops do not stack; SetLoops(-1)
            // keeps it running until it is killed.
            if (__alertTweener == null)
            {
                __alertTweener = TimeScaleDOTween.DOColor(TimeScaleTree.ScaleType.General, Background, BackgroundAlertColor, 0.1f).SetLoops(-1, LoopType.Yoyo);
            }
        }
        else
        {
            if (__alertTweener != null)
            {
                // Kill(false) stops the tween without completing it; the default color is then
                // written each frame while not alerting.
                __alertTweener.Kill(false);
                __alertTweener = null;
            }

            Background.color = BackgroundDefaultColor;
        }

        if (ForegroundDisable)
        {
            Foreground.color = ForegroundDisableColor;
        }
        else
        {
            Foreground.color = ForegroundDefaultColor;
        }
    }

    public void RefreshSize()
    {
        // Height comes from Size.y through scale; sprite sizes below keep a height of 1.
        Foreground.transform.localScale = new Vector3(1f, Size.y, 1f);
        Background.transform.localScale = new Vector3(1f, Size.y, 1f);

        if (Outline)
        { 
            Outline.transform.localScale = new Vector3(1f, Size.y, 1f) * 1.02f;
        }

        // The foreground width in sprite units, e.g. Size.x 5 and Value01 0.4 give 2.
        Vector2 size1 = new Vector2(this.Size.x * this.Value01, 1f);

        if (CostEffect)
        {
            // The old width is compared before it is overwritten. A shrink plays the cost effect
            // at the middle of the lost strip, e.g. width 3 to 2 puts it at x -2.5 (old position
            // -1.5 minus 1); a frame without a shrink stops it.
            if (this.Foreground.size.x > size1.x)
            {
                CostEffect.Play(true);
                CostEffect.transform.localPosition = Foreground.transform.localPosition - Vector3.right * size1.x * 0.5f;
            }
            else
            {
                CostEffect.Stop(true);
            }
        }

        if (this.Foreground.size != size1)
        {
            this.Foreground.size = size1;
        }
        
        Vector2 size2 = new Vector2(Size.x, 1f);
        
        if (this.Background.size != size2)
        {
            this.Background.size = size2;

            if (Outline)
            {
                this.Outline.size = size2;
            }
        }

        // Each part moves left by half its width, e.g. a foreground width of 2 lands at x -1.
        this.Foreground.transform.localPosition = new Vector3(-this.Foreground.size.x * 0.5f, 0f, 0f);
        this.Background.transform.localPosition = new Vector3(-this.Background.size.x * 0.5f, 0f, 0f);

        if (Outline)
        {
            Outline.transform.localPosition = new Vector3(-this.Background.size.x * 0.5f, 0f, 0f);
        }

        // The collider covers the full Size and is offset left by half its width to match the
        // sprites.
        if (_boxCollider2D)
        {
            _boxCollider2D.size = Size;
            _boxCollider2D.offset = new Vector2(Size.x * -0.5f, 0f);
        }

        // Within 0.01 of the value, __mid stops; e.g. going from 1 to 0.5 takes about 1.6 s.
        if (Math.Abs(__mid - this.Value01) > 0.01f)
        {
            __mid = Mathf.MoveTowards(__mid, this.Value01, 0.3f * TimeScaleTree.GeneralDeltaTime);
        }

        if (Midground)
        {
            size2 = new Vector2(Size.x * __mid, 1f);


            if (this.Midground.size != size2)
            {
                this.Midground.size = size2;
            }

            Midground.transform.localScale = new Vector3(1f, Size.y, 1f);
            this.Midground.transform.localPosition = new Vector3(-this.Midground.size.x * 0.5f, 0f, 0f);
        }
    }

    /// <summary>
    /// Snaps the midground to the current value, skipping the trailing move.
    /// </summary>
    public void ResetMidGround()
    {
        __mid = Value01;
    }

    public void ShowPunch()
    {
        // A running punch is killed unfinished and the scale is reset to one, so punches never
        // compound.
        if (this.__seq != null)
        {
            this.__seq.Kill(false);
            this.__seq = null;
        }

        transform.localScale = Vector3.one;
        this.__seq = TimeScaleDOTween.Sequence(TimeScaleTree.ScaleType.General);
        // A 0.1 s linear stretch to 1.4 by 2.5, then 0.2 s with InCubic back to 1.
        var t1 = TimeScaleDOTween.DOScale(TimeScaleTree.ScaleType.General, transform, new Vector3(1.4f, 2.5f, 1f), 0.1f).SetEase(Ease.Linear);
        this.__seq.Append(t1);
        var t2 = TimeScaleDOTween.DOScale(TimeScaleTree.ScaleType.General, transform, Vector3.one, 0.2f).SetEase(Ease.InCubic);
        this.__seq.Append(t2);
    }

    public void SetBlink(bool blink)
    {
        if (blink)
        {
            // BlinkEffect is used without a check, so it must be assigned when blinking is turned
            // on.
            if (!BlinkEffect.isPlaying)
            {
                BlinkEffect.Play();
            }

            BlinkEffect.transform.localPosition = Foreground.transform.localPosition;
            // The effect's y-scale and emission rate grow with the foreground width, e.g. width 2
            // gives a scale of 7.7 and a rate of 200.
            BlinkEffect.transform.localScale = new Vector3(1f, Foreground.size.x * 3.85f, 1f);

            var emission = BlinkEffect.emission;

            emission.rateOverTimeMultiplier = Foreground.size.x  * 100f;
        }
        else
        {
            if (BlinkEffect.isPlaying)
            {
                BlinkEffect.Stop();
            }
        }
    }

    public Vector2 GetHeadPos()
    {
        // Moves from the foreground bounds' center to the left by its world half-width times this
        // transform's local x scale, which lands on the left edge when that scale is 1.
        return (Vector2)Foreground.bounds.center - Foreground.bounds.extents.x * Vector2.right * transform.localScale.x;
    }
}
