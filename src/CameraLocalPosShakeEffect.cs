/*
 * Jitters the camera's local position every frame by a new random offset of up to ShakeStrength on
 * x and y, scaled by ShakeBlendFactor01.
 */
using UnityEngine;

public class CameraLocalPosShakeEffect: MonoBehaviour
{
    public float ShakeStrength = .6f;

    [Range(0,1)]
    public float ShakeBlendFactor01;

    private Camera mCamera;

	// Use this for initialization
	void Awake () {
	    mCamera = GetComponent<Camera>();
	}

	// Update is called once per frame
	void Update ()
	{
	    if (TimeScaleTree.MomentScale <= 0)
	    {
	        return;
	    }

	    Vector3 destShakeOffset=Vector3.zero;
        destShakeOffset.x += Random.Range(-ShakeStrength, ShakeStrength);
        destShakeOffset.y += Random.Range(-ShakeStrength, ShakeStrength);

	    // A blend of 0 keeps the camera at its parent's origin, and 0.5 halves each random offset.
	    transform.localPosition=Vector3.Lerp(Vector3.zero,destShakeOffset,ShakeBlendFactor01);
	}
}
