/*
 * Switches a weapon's tint between light and dark every Interval seconds. Skin index 0 uses one
 * pair of colors, and every other skin uses a second pair. Each frame the renderer color moves a
 * third of the way toward the current tint, which gives a short blend. The renderer's own alpha is
 * always kept.
 */
using UnityEngine;

public class garterexHalf : MonoBehaviour
{

    float _accIntervalTime;
    
    bool _halfState;
    public Color YangColor0 = Color.white;
    public Color YinColor0 = new Color(.4f, .4f, .4f, 1);
    public Color YangColor1 = Color.white;
    public Color YinColor1 = new Color(.4f, .4f, .4f, 1);
    public float Interval = 2;
    public bool State
    {
        get { return _halfState; }
    }

    private garterexWeapon _garteRexWeapon;

    private void Awake()
    {
        _garteRexWeapon = GetComponent<garterexWeapon>();
    }

    void Start()
    {
        // Start sets the tint outright, so the first frame shows no blend.
        var color = GetYinYang();
        SetColor(color);
    }

    private void Update()
    {
        _accIntervalTime += TimeScaleTree.GeneralDeltaTime;
        // With Interval 2, the state flips about every 2 seconds of general scaled time.
        if (_accIntervalTime > Interval)
        {
            _accIntervalTime = 0;
            _halfState = !_halfState;
        }
        var color = GetYinYang();

        var resultColor = Color.Lerp(_garteRexWeapon.WeaponRenderer.color, color, 0.33f);

        SetColor(resultColor);
    }

    private void SetColor(Color color)
    {
        var result = color;
        // Alpha comes from the renderer, so fades applied elsewhere survive the tinting.
        result.a = _garteRexWeapon.WeaponRenderer.color.a;
        _garteRexWeapon.WeaponRenderer.color = result;
    }

    private Color GetYinYang()
    {
        Color color;
        if (_garteRexWeapon.ConnectPawn.Presentation.CurrentSkinIndex == 0)
            color = _halfState ? YangColor0 : YinColor0;
        else
            color = _halfState ? YangColor1 : YinColor1;
        return color;
    }
}
