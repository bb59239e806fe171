/*
 * Each frame, moves the Mask transform to CenterInWorld at z 10, scales it by Scale, and tints its
 * child sprite black at the Alpha opacity. OnValidate repeats this in the editor once a Mask is
 * assigned, so inspector edits show at once.
 */
using UnityEngine;

public class CameraFocusMask : MonoBehaviour
{
    public Vector2 CenterInWorld; 
    public Transform Mask;
    private SpriteRenderer mMaskSpriteRenderer;


    [Range(0,1)] public float Alpha = .6f;
    public Vector2 Scale = new Vector2(7,7);


    // Use this for initialization
    void Awake()
    {
        mMaskSpriteRenderer = Mask.GetComponentInChildren<SpriteRenderer>();

    }
	
	// Update is called once per frame
	void Update ()
	{
	    UpdateAppearance();
	}

    private void OnValidate()
    {
        if (Mask)
        {
            mMaskSpriteRenderer = Mask.GetComponentInChildren<SpriteRenderer>();

            UpdateAppearance();
        }
    }

    private void UpdateAppearance()
    {
        if (mMaskSpriteRenderer != null)
        {
            // An Alpha of zero or below hides the sprite outright instead of drawing a fully
            // transparent one.
            if (Alpha <= 0)
            {
                mMaskSpriteRenderer.enabled = false;
            }
            else
            {
                mMaskSpriteRenderer.enabled = true;
            }

            mMaskSpriteRenderer.color=new Color(0,0,0,Alpha);
        }

        Mask.position = new Vector3(CenterInWorld.x,CenterInWorld.y,10);
        Mask.localScale=new Vector3(Scale.x,Scale.y,1);
    }
}
