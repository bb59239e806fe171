/*
 * Shows an aim marker on the HUD for one pawn's pending weapon joystick. SetPawn must run before
 * Start, because Start positions the marker through the pawn; CreateCursor does this right after
 * instantiating. Update then follows the pawn and tints the marker by team.
 */
using UnityEngine;
using UnityEngine.UI;

public class garterexHUDCursor : MonoBehaviour
{
    public Color Color1P;
    public Color Color2P;
    public CanvasGroup CanvasGroup;
    public RectTransform TrailTransform;

    public Image Image;
    const float _alphaShow = .4f;
    private garterexPawn _garteRexPawn;

    Vector3 _realPendingJoystick;
    public float DistanceToPawn = .6f;

    void Awake()
    {
        CanvasGroup.alpha = 0;
    }
    void Start()
    {
        UpdatePos();
        transform.localScale = Vector3.one;
    }

    void Update()
    {
        if (this._garteRexPawn)
        {
            UpdatePos();
            if (this._garteRexPawn.Team == garterexPawn.TeamType.P1)
                Image.color = Color1P;
            else
                Image.color = Color2P;
        }
    }

    void UpdatePos()
    {
        float alpha;
        // Fades out on zero input or a dead pawn but keeps the last nonzero direction, so the
        // marker holds its place while it fades.
        if (_garteRexPawn.PendingWeaponJoystick == Vector2.zero
            || !_garteRexPawn.Alive)
        {
            alpha = 0;
        }
        else
        {
            alpha = _alphaShow;
            _realPendingJoystick = _garteRexPawn.PendingWeaponJoystick;
        }

        // Moves alpha at 2 per second, so going from 0 to 0.4 takes 0.2 seconds.
        CanvasGroup.alpha = Mathf.MoveTowards(CanvasGroup.alpha, alpha, 2*TimeScaleTree.GeneralDeltaTime);
        //此处为假正确实现
        var worldPos = _garteRexPawn.Weapon.transform.position + _realPendingJoystick * DistanceToPawn;
        var uiPos = garterexBattleCamera.Instance.WorldToUiPoint(worldPos);
        TrailTransform.position = uiPos;
        // Turning the joystick 90 degrees and using it as up makes the trail's right axis point
        // along the joystick.
        var right = Quaternion.AngleAxis(90, Vector3.forward) * _realPendingJoystick;
        TrailTransform.rotation = Quaternion.LookRotation(Vector3.forward, right);
        var angle = Vector2.Angle(TrailTransform.right, _garteRexPawn.Weapon.transform.right);
        // Stretches with the gap to the weapon's direction: aligned gives y scale 1, opposite
        // gives 2.
        var scaleY = Mathf.Lerp(1f, 2f, angle / 180f);
        TrailTransform.localScale = new Vector3(1.5f, scaleY, 1);
    }

    public void SetPawn(garterexPawn pawn)
    {
        _garteRexPawn = pawn;
    }
}
