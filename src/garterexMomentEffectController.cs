/*
 * Plays short camera-and-time effects centred on a pawn: an ultimate charge, a knock-down, a
 * scaled big hit and a slow-motion death. Each Play method takes a focus point midway between the
 * pawn's body and head renderer bounds and lowers TimeScaleTree's general valve. It then builds a
 * TimeScaleDOTween sequence of callbacks and intervals that drive the battle camera's zoom, mask,
 * shake and radial blur. The last callback puts the valve back to 1 and nulls the field holding
 * the sequence, and Clear kills any sequence still stored and restores that state by hand.
 * PlayDown and PlayBigHurt share one field, so Clear reaches only the one started last.
 */
using DG.Tweening;
using UnityEngine;
using System;

public class garterexMomentEffectController : MonoBehaviour
{
    /// <summary>
    /// Singleton reference set in Awake; the last instance to wake replaces any earlier one.
    /// </summary>
    static garterexMomentEffectController _inst;

    Sequence _momentHurtCameraAction;
    Sequence _slowMotionMePawnDeadCameraAction;
    Sequence _momentUltCameraAction;

    public GameObject TextGo;
    public garterexMomentDieText DieText;

    public ParticleSystem ChargingEffect;
    public ParticleSystem ExplosionEffect;

    /// <summary>
    /// Lerp endpoints for PlayBigHurt: x is the value at hurtLevel 0 and y at 1, so zoom goes from
    /// 0.98 to 0.95 and heavier hits zoom in further. NonSerialized means Unity neither saves nor
    /// loads them, so they keep these initializer values unless code changes them.
    /// </summary>
    [NonSerialized, Header("Hurt Level 相关参数")]
    public Vector2 ShakeStrengthMinMax = new Vector2(0.8f / 2, 1.6f / 2);
    [NonSerialized]
    public Vector2 ZoomInDeltaMinMax = new Vector2(0.98f, 0.95f);
    [NonSerialized]
    public Vector2 RadialBlurMinMax = new Vector2(0.12f / 2, 0.24f / 2);

    public static garterexMomentEffectController Instance { get { return _inst; } }

    void Awake()
    {
        _inst = this;
        // Hidden and stopped at start so nothing shows until a Play method turns them on;
        // Stop(true) also stops child systems.
        TextGo.SetActive(false);
        ChargingEffect.Stop(true);
        ExplosionEffect.Stop(true);
    }

    /// <summary>
    /// Aborts any running moment. Sequences are killed without completing, so their final callbacks
    /// never run; that is why the valve is reset to 1 and the follow bar shown here directly, and
    /// onComplete callbacks are dropped.
    /// </summary>
    public void Clear()
    {
        TextGo.SetActive(false);
        ChargingEffect.Stop(true);
        // Clearing after Stop removes particles already emitted, so the effects vanish at once
        // instead of dying out.
        ChargingEffect.Clear(true);
        ExplosionEffect.Stop(true);
        ExplosionEffect.Clear(true);

        if (_momentHurtCameraAction != null)
        {
            _momentHurtCameraAction.Kill(false);
            _momentHurtCameraAction = null;
        }
        if (_slowMotionMePawnDeadCameraAction != null)
        {
            _slowMotionMePawnDeadCameraAction.Kill(false);
            _slowMotionMePawnDeadCameraAction = null;
        }
        if (_momentUltCameraAction != null)
        {
            _momentUltCameraAction.Kill(false);
            _momentUltCameraAction = null;
        }

        DieText.Clear();

        TimeScaleTree.Instance.General.ValveScale01 = 1;
        garterexGame.Instance.BattleView.ShowHideFollowBar(true);
    }

    public void PlayUlt(garterexPawn pawn, Action onComplete)
    {
        // The world point places the mask and the effects, and the viewport version below sets the
        // zoom and radial blur centres.
        Vector3 focusPointInWorld = (pawn.Presentation.BodyRenderer.bounds.center + pawn.Presentation.HeadRenderer.bounds.center) * 0.5f;
        Vector3 focusPointInView = garterexBattleCamera.Instance.WorldToViewportPoint(focusPointInWorld);

        // The valve stays at 0 for the whole ult while the sequence itself runs on the Moment
        // scale type; the final callback sets it back to 1.
        TimeScaleTree.Instance.General.ValveScale01 = 0;

        _momentUltCameraAction = TimeScaleDOTween.Sequence(TimeScaleTree.ScaleType.Moment);
        _momentUltCameraAction.AppendCallback(() =>
        {
            // RealOrMoment stays false for the whole sequence and is set back to true only in the
            // last callback; Clear does not restore it.
            pawn.Presentation.TimeScaleAnimator.RealOrMoment = false;

            pawn.Presentation.Animator.SetBool("Ult", true);
            pawn.Presentation.FacePresentation.SetLayer1(a3FacePresentation.PawnFaceTypeLayer1.None, -1);
            pawn.Presentation.FacePresentation.SetLayer0(a3FacePresentation.PawnFaceTypeLayer0.Angry, -1);

            // All three objects share the focus point, so the text, charge and explosion all
            // appear on the pawn.
            TextGo.transform.position = focusPointInWorld;
            ChargingEffect.transform.position = focusPointInWorld;
            ExplosionEffect.transform.position = focusPointInWorld;
            TextGo.SetActive(true);
            ChargingEffect.Play(true);

            garterexBattleCamera.Instance.SetShakeFactor(0.28f / 2);
            AudioController.Play("Charging");

            garterexBattleCamera.Instance.SetZoomCenter(focusPointInView);
            // Zoom to 0.4 and mask to 0.5 both take 0.3333, the length of the first interval, so
            // they finish just as the hold starts.
            garterexBattleCamera.Instance.ZoomTo(TimeScaleTree.ScaleType.Moment, 0.4f, 0.3333f).SetEase(Ease.OutCubic);
            garterexBattleCamera.Instance.SetMaskScale(Vector3.one * 6);
            garterexBattleCamera.Instance.SetMaskCenterInWorld(focusPointInWorld);
            garterexBattleCamera.Instance.MaskFadeTo(TimeScaleTree.ScaleType.Moment, 0.5f, 0.3333f);

            garterexGame.Instance.BattleView.ShowHideFollowBar(false);
        });
        // The 0.3333 interval lets the zoom-in finish, then 0.5 holds the charge; the explosion
        // fires about 0.8333 in.
        _momentUltCameraAction.AppendInterval(0.3333f);
        _momentUltCameraAction.AppendInterval(0.5f);
        _momentUltCameraAction.AppendCallback(() =>
        {
            ChargingEffect.Stop(true);
            ExplosionEffect.Play(true);

            // By precedence this is the factor minus 0.3, not (factor - 0.6) / 2. With the zoom at
            // 0.4, f1 is 0.1 and f2 is 0.7, so the view snaps in and then springs out past the
            // charge zoom over 0.3333.
            float f1 = garterexBattleCamera.Instance.GetZoomFactor() - 0.6f / 2.0f;
            float f2 = garterexBattleCamera.Instance.GetZoomFactor() + 0.6f / 2.0f;
            garterexBattleCamera.Instance.SetZoomFactor(f1);
            garterexBattleCamera.Instance.ZoomTo(TimeScaleTree.ScaleType.Moment, f2, 0.3333f).SetEase(Ease.OutCubic);
            // Ends the shake set when the charge started.
            garterexBattleCamera.Instance.SetShakeFactor(0);

            AudioController.Play("ChargeOver");

            pawn.Presentation.Animator.SetBool("Ult", false);
        });
        _momentUltCameraAction.AppendInterval(0.5f);
        _momentUltCameraAction.AppendCallback(() =>
        {
            // Zoom back to 1 and mask out over 0.3333, matching the next interval; the follow bar
            // returns before the valve does.
            garterexBattleCamera.Instance.ZoomTo(TimeScaleTree.ScaleType.Moment, 1, 0.3333f).SetEase(Ease.OutCubic);
            garterexBattleCamera.Instance.MaskFadeTo(TimeScaleTree.ScaleType.Moment, 0, 0.3333f);

            garterexGame.Instance.BattleView.ShowHideFollowBar(true);
        });
        _momentUltCameraAction.AppendInterval(0.3333f);
        _momentUltCameraAction.AppendCallback(() =>
        {
            // Runs about 1.67 moment-seconds after the start (0.3333 + 0.5 + 0.5 + 0.3333).
            TimeScaleTree.Instance.General.ValveScale01 = 1;
            pawn.Presentation.TimeScaleAnimator.RealOrMoment = true;

            TextGo.SetActive(false);

            if (onComplete != null)
            {
                onComplete();
            }
            // Nulled so that Clear does not try to kill a sequence that has already finished.
            _momentUltCameraAction = null;
        });
    }

    public void PlayDown(garterexPawn pawn, Action onComplete = null)
    {
        Vector3 focusPointInWorld = (pawn.Presentation.BodyRenderer.bounds.center + pawn.Presentation.HeadRenderer.bounds.center) * 0.5f;
        Vector3 focusPointInView = garterexBattleCamera.Instance.WorldToViewportPoint(focusPointInWorld);

        TimeScaleTree.Instance.General.ValveScale01 = 0;

        // Stored in the same field that PlayBigHurt uses.
        _momentHurtCameraAction = TimeScaleDOTween.Sequence(TimeScaleTree.ScaleType.Moment);
        _momentHurtCameraAction.AppendCallback(() =>
        {
            pawn.Presentation.TimeScaleAnimator.RealOrMoment = false;

            pawn.Presentation.FacePresentation.SetLayer1(a3FacePresentation.PawnFaceTypeLayer1.Sad, -1);

            TextGo.transform.position = focusPointInWorld;

            garterexGame.Instance.BattleView.ShowHideFollowBar(false);
        });
        // Appended straight after the first callback with no interval between them, so both run at
        // the start.
        _momentHurtCameraAction.AppendCallback(() =>
        {
            garterexBattleCamera.Instance.SetZoomCenter(focusPointInView);
            // Zoom to 0.85 and mask to 0.4 take 0.16; of the two 0.16 intervals below, the first
            // covers these tweens and the second holds.
            garterexBattleCamera.Instance.ZoomTo(TimeScaleTree.ScaleType.Moment, 0.85f, 0.16f);

            garterexBattleCamera.Instance.SetMaskScale(Vector3.one * 7);
            garterexBattleCamera.Instance.SetMaskCenterInWorld(focusPointInWorld);
            garterexBattleCamera.Instance.MaskFadeTo(TimeScaleTree.ScaleType.Moment, 0.4f, 0.16f);
        });
        _momentHurtCameraAction.AppendInterval(0.16f);
        _momentHurtCameraAction.AppendInterval(0.16f);
        _momentHurtCameraAction.AppendCallback(() =>
        {
            garterexBattleCamera.Instance.MaskFadeTo(TimeScaleTree.ScaleType.Moment, 0, 0.16f);
            garterexBattleCamera.Instance.ZoomTo(TimeScaleTree.ScaleType.Moment, 1, 0.16f);

            garterexGame.Instance.BattleView.ShowHideFollowBar(true);
        });
        _momentHurtCameraAction.AppendInterval(0.16f);
        // The final callback runs at 0.48 (3 × 0.16); onComplete is optional here and is skipped
        // when null.
        _momentHurtCameraAction.AppendCallback(() =>
        {
            TimeScaleTree.Instance.General.ValveScale01 = 1;
            pawn.Presentation.TimeScaleAnimator.RealOrMoment = true;

            if (onComplete != null)
            {
                onComplete();
            }
            _momentHurtCameraAction = null;
        });
    }

    public void PlayBigHurt(garterexPawn pawn, float hurtLevel)
    {
        // Mathf.Lerp clamps hurtLevel to 0..1. At 0.5 this gives a stay of 0.07, a zoom of 0.965,
        // a shake of 0.6 and a blur of 0.09.
        float stayDuration = Mathf.Lerp(0.02f, 0.12f, hurtLevel);
        float zoomInFactor = Mathf.Lerp(ZoomInDeltaMinMax.x, ZoomInDeltaMinMax.y, hurtLevel);
        float shakeStrength = Mathf.Lerp(ShakeStrengthMinMax.x, ShakeStrengthMinMax.y, hurtLevel);
        float radialBlurFactor = Mathf.Lerp(RadialBlurMinMax.x, RadialBlurMinMax.y, hurtLevel);

        Vector3 focusPointInWorld = (pawn.Presentation.BodyRenderer.bounds.center + pawn.Presentation.HeadRenderer.bounds.center) * 0.5f;
        Vector3 focusPointInView = garterexBattleCamera.Instance.WorldToViewportPoint(focusPointInWorld);

        TimeScaleTree.Instance.General.ValveScale01 = 0;

        _momentHurtCameraAction = TimeScaleDOTween.Sequence(TimeScaleTree.ScaleType.Moment);
        _momentHurtCameraAction.AppendCallback(() =>
        {
            pawn.Presentation.TimeScaleAnimator.RealOrMoment = false;

            garterexBattleCamera.Instance.SetMaskScale(Vector3.one * 7);
            garterexBattleCamera.Instance.SetMaskCenterInWorld(focusPointInWorld);
            // Mask to 0.05 and zoom both take 1/8, the length of the first interval.
            garterexBattleCamera.Instance.MaskFadeTo(TimeScaleTree.ScaleType.Moment, 0.05f, 1.0f / 8.0f);

            garterexBattleCamera.Instance.SetZoomCenter(focusPointInView);
            garterexBattleCamera.Instance.ZoomTo(TimeScaleTree.ScaleType.Moment, zoomInFactor, 1.0f / 8.0f);

            garterexBattleCamera.Instance.SetShakeFactor(shakeStrength);
            // The shake and radial blur tweens span the whole sequence, 1/8 + stay + 1/8; at
            // hurtLevel 0.5 that is 0.32.
            garterexBattleCamera.Instance.ShakeTo(TimeScaleTree.ScaleType.Moment, 0, 1.0f / 8.0f + stayDuration + 1.0f / 8.0f);

            garterexBattleCamera.Instance.SetRadialBlurCenter(focusPointInView);
            garterexBattleCamera.Instance.SetRadialBlurExpandFactor(radialBlurFactor);
            // Blend starts at 0 and tweens to 1 across the whole hit.
            garterexBattleCamera.Instance.SetRadialBlurBlendK(0);
            garterexBattleCamera.Instance.RadialBlurTo(TimeScaleTree.ScaleType.Moment, 1, 1.0f / 8.0f + stayDuration + 1.0f / 8.0f);
        });
        _momentHurtCameraAction.AppendInterval(1.0f / 8.0f);
        _momentHurtCameraAction.AppendInterval(stayDuration);
        _momentHurtCameraAction.AppendCallback(() =>
        {
            garterexBattleCamera.Instance.MaskFadeTo(TimeScaleTree.ScaleType.Moment, 0, 1.0f / 8.0f);
            garterexBattleCamera.Instance.ZoomTo(TimeScaleTree.ScaleType.Moment, 1, 1.0f / 8.0f);
        });
        _momentHurtCameraAction.AppendInterval(1.0f / 8.0f);
        // PlayBigHurt takes no callback, so this step only restores the valve and the animator and
        // clears the field.
        _momentHurtCameraAction.AppendCallback(() =>
        {
            TimeScaleTree.Instance.General.ValveScale01 = 1;
            pawn.Presentation.TimeScaleAnimator.RealOrMoment = true;

            _momentHurtCameraAction = null;
        });
    }

    public void PlayDie(garterexPawn pawn, Action onComplete = null)
    {
        Vector3 focusPointInWorld = (pawn.Presentation.BodyRenderer.bounds.center + pawn.Presentation.HeadRenderer.bounds.center) * 0.5f;
        Vector3 focusPointInView = garterexBattleCamera.Instance.WorldToViewportPoint(focusPointInWorld);

        // The valve goes to 0.1 rather than 0, and the sequence runs on the SlowMotion scale type;
        // the pawn's RealOrMoment is left unchanged.
        TimeScaleTree.Instance.General.ValveScale01 = 0.1f;

        _slowMotionMePawnDeadCameraAction = TimeScaleDOTween.Sequence(TimeScaleTree.ScaleType.SlowMotion);
        _slowMotionMePawnDeadCameraAction.AppendCallback(() =>
        {
            garterexBattleCamera.Instance.SetMaskScale(Vector3.one * 2);
            garterexBattleCamera.Instance.SetMaskCenterInWorld(focusPointInWorld);
            garterexBattleCamera.Instance.MaskFadeTo(TimeScaleTree.ScaleType.SlowMotion, 0.4f, 1.0f / 8.0f);

            garterexBattleCamera.Instance.SetZoomCenter(focusPointInView);
            garterexBattleCamera.Instance.ZoomTo(TimeScaleTree.ScaleType.SlowMotion, 0.6f, 1.0f / 8.0f);

            // Shake starts at 0.8 and decays to 0 over 0.485, while the blur rises linearly over
            // 0.625.
            garterexBattleCamera.Instance.SetShakeFactor(0.8f);
            garterexBattleCamera.Instance.ShakeTo(TimeScaleTree.ScaleType.SlowMotion, 0, 0.485f);

            garterexBattleCamera.Instance.SetRadialBlurCenter(focusPointInView);
            garterexBattleCamera.Instance.SetRadialBlurExpandFactor(0.3333f);
            garterexBattleCamera.Instance.SetRadialBlurBlendK(0);
            garterexBattleCamera.Instance.RadialBlurTo(TimeScaleTree.ScaleType.SlowMotion, 1, 0.625f).SetEase(Ease.Linear);

            garterexGame.Instance.BattleView.ShowHideFollowBar(false);
        });
        _slowMotionMePawnDeadCameraAction.AppendInterval(1.0f / 8.0f);
        _slowMotionMePawnDeadCameraAction.AppendCallback(() =>
        {
            // Runs after 1/8, once the zoom to 0.6 has finished; the icon is looked up from the
            // pawn manager by the pawn's Id.
            var icon = garterexPawnManager.Instance.GetPlayerPawnNameBoardSprite(pawn.Id);
            DieText.Show(icon);
            // MoveTowards goes from the focus point toward the zoomed screen centre by at most
            // 1.66 units, so a centre 1 unit away puts the text right on it. The Vector2 result
            // drops z, so the text ends up at z 0.
            DieText.transform.position = Vector2.MoveTowards(focusPointInWorld, garterexBattleCamera.Instance.GetZoomScreenCenterInWorld(), 1.66f);
        });
        // The text stays up for 2.0 before the zoom out.
        _slowMotionMePawnDeadCameraAction.AppendInterval(2.0f);
        _slowMotionMePawnDeadCameraAction.AppendCallback(() =>
        {
            garterexBattleCamera.Instance.MaskFadeTo(TimeScaleTree.ScaleType.SlowMotion, 0, 1.0f / 8.0f);
            garterexBattleCamera.Instance.ZoomTo(TimeScaleTree.ScaleType.SlowMotion, 1, 1.0f / 8.0f);

            garterexGame.Instance.BattleView.ShowHideFollowBar(true);
        });
        _slowMotionMePawnDeadCameraAction.AppendInterval(1.0f / 8.0f);
        _slowMotionMePawnDeadCameraAction.AppendCallback(() =>
        {
            // The final callback runs at 2.25 (1/8 + 2 + 1/8).
            TimeScaleTree.Instance.General.ValveScale01 = 1;

            if (onComplete != null)
            {
                onComplete();
            }
            _slowMotionMePawnDeadCameraAction = null;
        });
    }

    /// <summary>
    /// Any general scale under 1 counts, so a slowed state reads true as well as a stopped one.
    /// </summary>
    public bool IsInMomentState()
    {
        return TimeScaleTree.GeneralScale < 1;
    }
}
