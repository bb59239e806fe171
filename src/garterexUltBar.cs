/*
 * Drives a vertical gauge in edit mode as well as play mode. Value01 sets the height of the
 * progress sprite and the y scale of a mask, and Threshold01 sets the height of the threshold
 * mark. Once the value reaches the threshold, the mark takes its blink color, the blink particles
 * start, and the mask object is shown; below the threshold all three revert.
 */
using UnityEngine;

[ExecuteInEditMode]
public class garterexUltBar:MonoBehaviour
{
    public SpriteRenderer Progress;

    public SpriteRenderer ThresholdMark;

    public ParticleSystem ThresholdBlinkEffect;

    public SpriteMask ProgressBlinkEffectMask;


    [Range(0, 1)]
    public float Value01 = 0.5f;

    [Range(0, 1)]
    public float Threshold01 = .666666f;

    public float ProgressMaxHeight = 2f;

    public Vector2 ThresholdMinMax = new Vector2(5.7f, 7.3f);

    public Color32 ThresholdNormalColor = new Color32(0, 0, 0, 128);

    public Color32 ThresholdBlinkColor = new Color32(193, 188, 0, 128);

    public Vector2 ProgressBlinkEffectMaskMinMax = new Vector2(0,175);




    // Use this for initialization
    void Start()
	{
		
	}
	
	// Update is called once per frame
	void Update()
	{
	    {
	        Vector3 localPosition = ThresholdMark.transform.localPosition;
	        // With the defaults, a Threshold01 of 0.666666 puts the mark at y ≈ 5.7 + 1.6 × 0.667
	        // ≈ 6.77.
	        ThresholdMark.transform.localPosition = new Vector3(localPosition.x, Mathf.Lerp(ThresholdMinMax.x,ThresholdMinMax.y,Threshold01), localPosition.z);
        }

	    {
	        Vector3 localScale = ProgressBlinkEffectMask.transform.localScale;
	        ProgressBlinkEffectMask.transform.localScale = new Vector3(localScale.x, Mathf.Lerp(ProgressBlinkEffectMaskMinMax.x, ProgressBlinkEffectMaskMinMax.y, Value01), localScale.z);
	    }

		// The defaults give a height of 2 × 0.5 = 1, and the width is kept.
		Progress.size = new Vector2(Progress.size.x, ProgressMaxHeight * Value01);

	    if (Value01 >= Threshold01)
	    {
	        ThresholdMark.color = ThresholdBlinkColor;

	        // Play and Stop are called only when the state actually differs, so a running effect
	        // is not restarted every frame.
	        if (ThresholdBlinkEffect.isStopped)
	        {
	            ThresholdBlinkEffect.Play();
	        }

	        ProgressBlinkEffectMask.gameObject.SetActive(true);
        }
	    else
	    {
	        ThresholdMark.color = ThresholdNormalColor;

	        if (ThresholdBlinkEffect.isPlaying)
	        {
	            ThresholdBlinkEffect.Stop();
	        }

	        ProgressBlinkEffectMask.gameObject.SetActive(false);
        }
	}
}
