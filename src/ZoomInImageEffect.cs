// Camera post effect that magnifies the picture about a viewport point; the renderer draws it. Factor 1 shows the
// whole view, 0.5 half of it.
using UnityEngine;

public class ZoomInImageEffect : MonoBehaviour
{
    public float ZoomInFactor = 1f;
    public Vector2 ZoomInCenter = new Vector2(0.5f, 0.5f);

    /// <summary>
    /// The world point the middle of the zoomed picture shows.
    /// </summary>
    public Vector2 GetScreenCenterInWorld()
    {
        Vector2 viewport = ZoomInCenter + (new Vector2(0.5f, 0.5f) - ZoomInCenter) * ZoomInFactor;
        return GetComponent<Camera>().ViewportToWorldPoint(viewport);
    }
}
