// Beam between two transforms; the renderer draws it. PlayOneShot turns the component on for that many seconds of
// general game time, after which it turns itself off.
using UnityEngine;

public class HealChain : MonoBehaviour
{
    public Transform Follow0;
    public Transform Follow1;

    private float _timeLeft;

    public void PlayOneShot(float seconds)
    {
        _timeLeft = seconds;
        enabled = true;
    }

    void Update()
    {
        _timeLeft -= TimeScaleTree.GeneralDeltaTime;
        if (_timeLeft <= 0f)
            enabled = false;
    }
}
