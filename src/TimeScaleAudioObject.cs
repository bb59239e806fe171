/*
 * Each frame, pauses the AudioObject on the same GameObject while the chosen TimeScaleTree scale
 * is zero or below, and unpauses it otherwise; GeneralOrMoment picks GeneralScale when true and
 * MomentScale when false.
 */
using UnityEngine;

[DisallowMultipleComponent]
public class TimeScaleAudioObject : MonoBehaviour
{
    public bool GeneralOrMoment=true;
    AudioObject mAudioObject;
	// Use this for initialization
	void Awake ()
	{
	    mAudioObject = GetComponent<AudioObject>();
	}

    void OnEnable()
    {
    }

    void OnDisable()
    {
        // Disabling removes this component itself, so pause tracking does not resume if the object
        // is enabled again.
        Destroy(this);
    }
    // Update is called once per frame
    void Update ()
	{
	    if (GeneralOrMoment)
	    {
            if(TimeScaleTree.GeneralScale<=0)
            {
                mAudioObject.Pause();
            }
            else
            {
                mAudioObject.Unpause();
            }
        }
        else
	    {
            if (TimeScaleTree.MomentScale <= 0)
            {
                mAudioObject.Pause();
            }
            else
            {
                mAudioObject.Unpause();
            }

        }
    }
}
