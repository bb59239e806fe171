/*
 * Poses a bow from Ratio01 every frame, in the editor as well as in play, and keeps its ult fire
 * particles in step with a flag set by ShowAdvance. Center and FakeArrow are read without a null
 * check, and UltFire is used on every frame.
 */
using UnityEngine;

[ExecuteInEditMode]
public class garterexBow : MonoBehaviour {

	[Range(0f,1f)]
	public float Ratio01;

	public Transform Center, String0,String1,Bow,FakeArrow;
	public Transform[] AdvanceObjArr;

    public ParticleSystem UltFire;

	// Use this for initialization
	void Start () {
	}

	// Update is called once per frame
	void Update ()
    {
	    if (String0 && String1 && Bow)
	    {
	        float startX = Center.localPosition.x;
	        // Example: Ratio01 0.5 gives String0 an angle of 112.5 and a scale of (1.35, 0.75),
	        // with String1 mirrored at -112.5.
	        String0.localEulerAngles = Vector3.forward*Mathf.Lerp(90, 135, Ratio01);
	        String1.localEulerAngles = Vector3.forward*Mathf.Lerp(-90, -135,Ratio01);
	        String0.localScale = new Vector3(Mathf.Lerp(1f, 1.7f, Ratio01), Mathf.Lerp(1f, .5f, Ratio01), 1);
	        String1.localScale = new Vector3(Mathf.Lerp(1f, 1.7f, Ratio01), Mathf.Lerp(1f, .5f, Ratio01), 1);

	        String0.localPosition = new Vector3(Mathf.Lerp(startX, startX + 0.2f, Ratio01), String0.localPosition.y,
	            String0.localPosition.z);
            String1.localPosition = new Vector3(Mathf.Lerp(startX, startX + 0.2f, Ratio01), String1.localPosition.y,
                String1.localPosition.z);

	        Bow.localScale = new Vector3(Mathf.Lerp(.9f, 1.1f, Ratio01), Bow.localScale.y, Bow.localScale.z);

            // The fake arrow moves from the center x toward -1.4 while its y scale grows from 0,
            // so at 0 it is invisible.
            FakeArrow.localPosition=new Vector3(Mathf.Lerp(startX, -1.4f, Ratio01), FakeArrow.localPosition.y, FakeArrow.localPosition.z);
	        FakeArrow.localScale = new Vector3(FakeArrow.localScale.x, Mathf.Lerp(0, 1.5f, Ratio01),
	            FakeArrow.localScale.z);
	    }

	    // The particles are polled each frame, so ShowAdvance can be called at any time; the state
	    // checks stop Play or Stop from being reissued while the particles are already in that
	    // state.
	    if (_showAdvance )
	    {
	        if (UltFire.isStopped)
	        {
                UltFire.Play();
	        }
	    }
	    else
	    {
	        if (UltFire.isPlaying)
                UltFire.Stop();
	    }
	}

    private bool _showAdvance;

	/// <summary>
	/// Toggles every advance object and records the flag that Update reads on its next frame.
	/// </summary>
	public void ShowAdvance(bool show)
	{

	    foreach (Transform o in AdvanceObjArr)
	    {
	        o.gameObject.SetActive(show);
	    }

	    _showAdvance = show;
	}
}
