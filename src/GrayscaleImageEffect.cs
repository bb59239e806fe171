// Camera post effect that takes colour out of the picture; the renderer draws it. Saturate 1 keeps full colour.
using UnityEngine;

public class GrayscaleImageEffect : MonoBehaviour
{
    public float Saturate = 1f;
}
