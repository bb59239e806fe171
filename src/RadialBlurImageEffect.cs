// Camera post effect that blurs outward from a viewport point; the renderer draws it. BlendK01 1 is at rest.
using UnityEngine;

public class RadialBlurImageEffect : MonoBehaviour
{
    public float ExpandFactor;
    public Vector2 ExpandCenter = new Vector2(0.5f, 0.5f);
    public float BlendK01 = 1f;
}
