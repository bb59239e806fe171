using UnityEngine;

public class TimeScaleAnimator : MonoBehaviour
{
    public bool RealOrMoment = true;

    private Animator[] mAnimators;

	// Use this for initialization
	void Awake ()
	{
	    // Only animators present at Awake are scaled.
	    mAnimators = GetComponentsInChildren<Animator>();
	}
	
	// Update is called once per frame
	void Update ()
	{
	    // Drives all child animators from the game's own scale rather than Unity's time scale.
	    float scale = RealOrMoment ? TimeScaleTree.GeneralScale : TimeScaleTree.MomentScale;

        for (int i = 0; i < mAnimators.Length; i++)
	    {
	        mAnimators[i].speed = scale;
	    }
	}
}
