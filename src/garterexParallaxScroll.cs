/*
 * Shifts each background by the camera's movement since the last frame, times that background's
 * per-axis scale, so the layers drift at different rates; ParallaxScaleX and ParallaxScaleY are
 * indexed like Backgrounds.
 */
using UnityEngine;

public class garterexParallaxScroll : MonoBehaviour
{
    public Transform[] Backgrounds;

    public float[] ParallaxScaleX;
    public float[] ParallaxScaleY;

    Transform _cameraTransform;
    Vector3 _lastPos;

    void Awake()
    {
        _cameraTransform = Camera.main.transform;
    }

    void Start()
    {
        _lastPos = _cameraTransform.position;
    }

    void Update()
    {
        _cameraTransform = Camera.main.transform;

        // The z of the delta is dropped. Example: the camera moves 2 right with a scale of 0.5, so
        // that background moves 1 right.
        Vector2 extraPos = _cameraTransform.position - _lastPos;

        for (int i = 0; i < Backgrounds.Length; i++)
        {
            float parallaxX = Backgrounds[i].position.x + extraPos.x * ParallaxScaleX[i];
            float parallaxY = Backgrounds[i].position.y + extraPos.y * ParallaxScaleY[i];
            Vector3 backgroundTargetPos = new Vector3(parallaxX, parallaxY, Backgrounds[i].position.z);
            Backgrounds[i].position = backgroundTargetPos;
        }

        _lastPos = _cameraTransform.position;
    }
}
