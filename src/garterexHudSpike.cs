/*
 * Pops a single spike in and out. It stays out while ShowOrHide(true) keeps being called, and
 * Update hides it once about 0.6 seconds of General time pass without such a call. Showing
 * re-enables both renderers and the collider and tweens back to the scale captured in Start.
 * Hiding drops the collider at once and turns the renderers off only after the 0.2 second shrink
 * to zero.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class garterexHudSpike : MonoBehaviour
{
    /// <summary>
    /// Starts true with basetime 0, so a spike hides about 0.6 seconds after load unless a pawn is
    /// near.
    /// </summary>
    private bool show = true;
    private Transform[] children;
    private Vector3 scale;
    private Collider2D col;
    private SpriteRenderer spriteRenderer;
    private a3InkSpriterMkIIIRenderer spriterRenderer;

    /// <summary>
    /// Start of the current show, jittered by up to ±0.12 s so neighbouring spikes hide at slightly
    /// different moments; a call at 10.0 with jitter -0.05 hides the spike after 10.55.
    /// </summary>
    private float basetime;
    private const float showDuration = 0.6f;

    void Awake()
    {
        col = GetComponentInChildren<Collider2D>();
        spriteRenderer = GetComponentInChildren<SpriteRenderer>();
        spriterRenderer = GetComponentInChildren<a3InkSpriterMkIIIRenderer>();
    }

    void Start()
    {
        scale = transform.localScale;
    }

    void Update()
    {
        if (show)
        {
            // Shows last showDuration seconds past basetime, which ShowOrHide(true) moves each call, so a
            // fighter standing close keeps the spike out.
            if (TimeScaleTree.GeneralTimeSinceLoad > basetime + showDuration)
            {
                ShowOrHide(false);
            }
        }
    }

    public void ShowOrHide(bool set)
    {
        if (show != set)
        {
            show = set;
            // Stops DOTween tweens targeting this transform before the new scale tween starts.
            transform.DOKill();
            if (show)
            {
                spriteRenderer.enabled = true;
                spriterRenderer.enabled = true;
                col.enabled = true;
                TimeScaleDOTween.DOScale(TimeScaleTree.ScaleType.General, transform, scale, 0.2f);
            }
            else
            {
                col.enabled = false;
                TimeScaleDOTween.DOScale(TimeScaleTree.ScaleType.General, transform, Vector3.zero, 0.2f).OnComplete(() =>
                {
                    spriteRenderer.enabled = false;
                    spriterRenderer.enabled = false;
                });
            }
        }

        if (set)
        {
            basetime = TimeScaleTree.GeneralTimeSinceLoad + UnityEngine.Random.Range(-0.12f, 0.12f);
        }
    }
}
