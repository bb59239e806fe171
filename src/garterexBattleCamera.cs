/*
 * A singleton camera rig that frames the living battle pawns and drives the main camera's image
 * effects. Awake finds the MainCamera and HUDCamera children and caches the effect components on
 * the main camera. UpdateInBattle prunes dead targets and eases the rig position and orthographic
 * size toward a goal derived from their bounds. Each effect has a getter/setter pair and a tween
 * method that stores its tweener in a field, so starting a new tween kills the running one.
 * ResetShake kills all four stored tweens and restores neutral values, and the Util helpers
 * convert points between world, viewport, screen and HUD space.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class garterexBattleCamera : MonoBehaviour {

    /// <summary>
    /// The HUD camera is read only by WorldToUiPoint, to map a main-camera viewport point into UI
    /// space.
    /// </summary>
    private Camera _mainCamera, _hudCamera ;

    //############[single instance]#############//

    private static garterexBattleCamera _inst;
    private ZoomInImageEffect _zoomIn;
    private RadialBlurImageEffect _radialBlur;
    private CameraLocalPosShakeEffect _shake;
    private CameraFocusMask _mask;
    private GrayscaleImageEffect _grayscale;

    /// <summary>
    /// Null until Awake runs; a later Awake on another instance replaces it.
    /// </summary>
    public static garterexBattleCamera Instance
    {
        get { return _inst; }
    }

    /// <summary>
    /// Bounds of the orthographic size; the target spread is remapped from 0..25 onto this range.
    /// </summary>
    [Header("Screen")]
    public float MinSize = 6;
    public float MaxSize = 10;
    /// <summary>
    /// The bounds center x is remapped from -12.5..12.5 onto -CenterLimit..CenterLimit to give the
    /// target x.
    /// </summary>
    public float CenterLimit = 4.5f;
    /// <summary>
    /// Each pawn's LastVelocity is scaled by this factor to lead its position when building the
    /// bounds.
    /// </summary>
    public float SpeedModify = 0.7f;
    /// <summary>
    /// Target y at zero spread; it is remapped toward 0 as the spread grows to 25.
    /// </summary>
    public float VerticalModify = -2;

    [Header("Shake & Zoom & RadialBlur")]
    public Vector2 ShakeStrengthMinMax = new Vector2(0.4f, 0.8f);
    public Vector2 ZoomInDeltaMinMax = new Vector2(0.02f, 0.04f);
    public Vector2 RadialBlurMinMax = new Vector2(0.06f, 0.12f);

    [Range(0, 1f)]
    public float ShakeRatio01 = 0.5f;

    public float ShakeDuration = 0.33f;

    public float ZoomDuration = 0.33f;

    public float RadialBlurDuration = 0.66f;

    [Header("Other")]
    public List<garterexPawn> Target;

    /// <summary>
    /// Both child names must exist, or GetComponent is called on a null Transform and Awake throws.
    /// </summary>
    private void Awake()
    {
        _inst = this;

        _mainCamera = transform.Find("MainCamera").GetComponent<Camera>();
        _hudCamera = transform.Find("HUDCamera").GetComponent<Camera>();

        _zoomIn = _mainCamera.GetComponent<ZoomInImageEffect>();
        _radialBlur = _mainCamera.GetComponent<RadialBlurImageEffect>();
        _shake = _mainCamera.GetComponent<CameraLocalPosShakeEffect>();
        _mask = _mainCamera.GetComponent<CameraFocusMask>();
        _grayscale = _mainCamera.GetComponent<GrayscaleImageEffect>();
    }

    private void Start()
    {
    }

    private void Update()
    {
    }

    /// <summary>
    /// The target size and position keep their last values, so with no targets left the camera
    /// keeps easing toward the previous goal.
    /// </summary>
    private float _targetSize;

    private Vector2 _targetPosition;

    public void UpdateInBattle()
    {
        // Walking backwards lets RemoveAt run without skipping the element that slides into the
        // freed slot; the implicit bool test also catches destroyed Unity objects.
        for (int i = Target.Count - 1; i >= 0; i--)
        {
            if (!Target[i] || !Target[i].Alive)
            {
                Target.RemoveAt(i);
            }
        }

        float lerpParam = 2;
        if (Target.Count >= 2)
        {
            // The bounds start as a zero-size box on the first pawn so Encapsulate grows from a
            // real position and not from the origin.
            Bounds bound = new Bounds(Target[0].transform.position, Vector3.zero);

            foreach (var pawn in Target)
            {
                // Example: a pawn at x=3 moving at (5,0) with SpeedModify 0.7 adds the point x=6.5
                // to the bounds.
                bound.Encapsulate(pawn.transform.position + (Vector3)pawn.LastVelocity * SpeedModify);
            }

            // Only the horizontal extent drives zoom and height.
            float spread = bound.size.x;
            _targetSize = a.Utility.Remap(spread, 0, 25, MinSize, MaxSize);

            _targetPosition.x = a.Utility.Remap(bound.center.x, -12.5f, 12.5f, -CenterLimit, CenterLimit);
            _targetPosition.y = a.Utility.Remap(spread, 0, 25, VerticalModify, 0);

            lerpParam = 2;
        }
        else if (Target.Count == 1)
        {
            // A lone pawn gets the widest view centered at the origin, eased at half the two-pawn
            // rate.
            _targetSize = MaxSize;
            _targetPosition = Vector2.zero;
            lerpParam = 1;
        }

        // Example: a delta of 0.02 with lerpParam 2 gives factor 0.04, so each call covers 4% of
        // the remaining gap; Mathf.Lerp clamps the factor to 1 on long frames.
        float factor = TimeScaleTree.GeneralDeltaTime * lerpParam;
        // Only x and y are eased; z keeps its current value.
        Vector3 newPos = transform.position;
        newPos.x = Mathf.Lerp(newPos.x, _targetPosition.x, factor);
        newPos.y = Mathf.Lerp(newPos.y, _targetPosition.y, factor);
        transform.position = newPos;
        _mainCamera.orthographicSize = Mathf.Lerp(_mainCamera.orthographicSize, _targetSize, factor);
    }

    public void Select2Battle(System.Action onComplete)
    {
        
    }

    private void OnDrawGizmos()
    {
        // Gizmos are drawn only in play mode, as wire spheres on each live target and on the
        // current target position.
        if (!Application.isPlaying)
            return;

        foreach (var pawn in Target)
        {
            if (!pawn)
                continue;

            Gizmos.DrawWireSphere(pawn.transform.position, 0.5f);
        }
        Gizmos.DrawWireSphere(new Vector3(_targetPosition.x, _targetPosition.y,0), 0.5f);
    }

    #region Function

    //------------------Stop--------------Start-----------//

    public void ResetShake()
    {
        // All four stored tweens are killed before the neutral values are written, otherwise a
        // running tween would overwrite them on its next step; grayscale is not touched.
        if (null != _zoomTween && _zoomTween.IsActive())
        {
            _zoomTween.Kill();
        }

        if (null != _maskTween && _maskTween.IsActive())
        {
            _maskTween.Kill();
        }

        if (null != _radialBlurTween && _radialBlurTween.IsActive())
        {
            _radialBlurTween.Kill();
        }

        if (null != _shakeTween && _shakeTween.IsActive())
        {
            _shakeTween.Kill();
        }

        // Neutral values: zoom factor 1, mask alpha 0, radial blur blend 1 and shake blend 0.
        _zoomIn.ZoomInFactor = 1;
        _mask.Alpha = 0;
        _radialBlur.BlendK01 = 1.0f;
        _shake.ShakeBlendFactor01 = 0;
    }

    //------------------Zoom--------------Start-----------//

    public void SetZoomCenter(Vector2 zoomCenter)
    {
        _zoomIn.ZoomInCenter = zoomCenter;
    }

    public void SetZoomFactor(float factor)
    {
        _zoomIn.ZoomInFactor = factor;
    }

    public float GetZoomFactor()
    {
        return _zoomIn.ZoomInFactor;
    }

    public Vector2 GetZoomScreenCenterInWorld()
    {
        return _zoomIn.GetScreenCenterInWorld();
    }

    private Tweener _zoomTween;
    public Tweener ZoomTo(TimeScaleTree.ScaleType type, float toValue, float duration)
    {
        // Only one tween drives the zoom factor at a time; the previous one is killed before the
        // new one starts.
        if (null != _zoomTween && _zoomTween.IsActive())
        {
            _zoomTween.Kill();
            _zoomTween = null;
        }

        // The tween reads and writes through GetZoomFactor and SetZoomFactor, so it starts from
        // whatever value is set now; the tweener is returned so callers can chain options on it.
        Tweener tween = TimeScaleDOTween.To(type, GetZoomFactor, SetZoomFactor, toValue, duration);
        _zoomTween = tween;

        return tween;
    }

    //------------------RadialBlur--------------Start-----------//

    public void SetRadialBlurCenter(Vector2 radialBlurCenter)
    {
        _radialBlur.ExpandCenter = radialBlurCenter;
    }

    public void SetRadialBlurExpandFactor(float expand)
    {
        _radialBlur.ExpandFactor = expand;
    }

    public void SetRadialBlurBlendK(float blendK)
    {
        _radialBlur.BlendK01 = blendK;
    }

    public float GetRadialBlurBlendK()
    {
        return _radialBlur.BlendK01;
    }

    private Tweener _radialBlurTween;

    public Tweener RadialBlurTo(TimeScaleTree.ScaleType type, float toValue, float duration)
    {
        // Same single-tween rule as ZoomTo, applied to the radial blur blend value.
        if (null != _radialBlurTween && _radialBlurTween.IsActive())
        {
            _radialBlurTween.Kill();
            _radialBlurTween = null;
        }
        Tweener tween = TimeScaleDOTween.To(type, GetRadialBlurBlendK, SetRadialBlurBlendK, toValue, duration);
        _radialBlurTween = tween;

        return tween;
    }

    //------------------Shake--------------Start-----------//

    public void SetShakeFactor(float factor)
    {
        _shake.ShakeBlendFactor01 = factor;
    }

    public float GetShakeFactor()
    {
        return _shake.ShakeBlendFactor01;
    }

    private Tweener _shakeTween;

    public Tweener ShakeTo(TimeScaleTree.ScaleType type, float toValue, float duration)
    {
        // Same single-tween rule, applied to the shake blend factor.
        if (null != _shakeTween && _shakeTween.IsActive())
        {
            _shakeTween.Kill();
            _shakeTween = null;
        }

        Tweener tween = TimeScaleDOTween.To(type, GetShakeFactor, SetShakeFactor, toValue, duration);
        _shakeTween = tween;

        return tween;
    }

    //------------------Mask--------------Start-----------//
    public void SetMaskCenterInWorld(Vector2 centerInWorld)
    {
        _mask.CenterInWorld = centerInWorld;
    }

    public void SetMaskScale(Vector2 scale)
    {
        _mask.Scale = scale;
    }

    public void SetMaskAlpha(float alpha)
    {
        _mask.Alpha = alpha;
    }

    public float GetMaskAlpha()
    {
        return _mask.Alpha;
    }

    private Tweener _maskTween;

    public Tweener MaskFadeTo(TimeScaleTree.ScaleType type, float toValue, float duration)
    {
        // Same single-tween rule, applied to the mask alpha.
        if (null != _maskTween && _maskTween.IsActive())
        {
            _maskTween.Kill();
            _maskTween = null;
        }

        Tweener tween = TimeScaleDOTween.To(type, GetMaskAlpha, SetMaskAlpha, toValue, duration);
        _maskTween = tween;

        return tween;
    }

    //------------------GrayScale--------------Start-----------//
    public void SetGrayScale(float scale)
    {
        // A scale of 0 or less disables the effect; otherwise the saturation is 1 - scale, so 0.3
        // gives Saturate 0.7.
        if (scale <= 0)
            _grayscale.enabled = false;
        else
        {
            _grayscale.enabled = true;
            _grayscale.Saturate = 1 - scale;
        }
    }

    public float GetGrayScale()
    {
        // This reads Saturate even while the effect is disabled, so after SetGrayScale(0) it
        // returns 1 minus the last saturation that was set.
        return 1 - _grayscale.Saturate;
    }
    #endregion


    #region Util

    // Position
    public Vector3 WorldToViewportPoint(Vector3 pos)
    {
        return _mainCamera.WorldToViewportPoint(pos);
    }

    public Vector3 ViewportToWorldPoint(Vector3 pos)
    {
        return _mainCamera.ViewportToWorldPoint(pos);
    }

    public Vector3 WorldToScreenPoint(Vector3 pos)
    {
        return _mainCamera.WorldToScreenPoint(pos);
    }

    public Vector3 WorldToUiPoint(Vector3 pos)
    {
        // The viewport z, the distance from the main camera, is reused as the distance in front of
        // the HUD camera.
        Vector3 viewport = _mainCamera.WorldToViewportPoint(pos);
        return _hudCamera.ViewportToWorldPoint(viewport);
    }

    // Size
    public float GetSize()
    {
        return _mainCamera.orthographicSize;
    }

    public void SetSize(float size)
    {
        // A direct write; the next UpdateInBattle call eases the size back toward its target.
        _mainCamera.orthographicSize = size;
    }

    #endregion
}
