/*
 * Drives a dice-shaped head. Each frame it copies the parent's scale onto itself, sets the cube to
 * one of six fixed faces or spins it, and starts or stops the fire particles to follow ShowFire.
 * ShowPunch plays a short scale pop through a sequence, and Update keeps that sequence's timeScale
 * in step with TimeScaleTree.GeneralScale. Start stores the cube's resting scale, which the pop
 * returns to. Two context-menu methods place the Number faces at distance Radius, one in a ring,
 * one as the faces of a cube.
 */
using DG.Tweening;
using UnityEngine;

public class garterexDiceHead : MonoBehaviour
{
    public Transform Cube;
    public float Radius = .5f;
    public Transform[] Number;
    public Vector3 RotateSpeed = new Vector3(120, 180, 180);
    public ParticleSystem DiceFire;
    public bool ShowFire = false;
    private int _preHeat;
    private int _preHit;
    public State CurrentState = State.I;
    public enum State
    {
        I,
        II,
        III,
        IV,
        V,
        VI,
        Rotating,
        Crazy,
    }
    /// <summary>
    /// Holds the latest spin rates in degrees per second around the cube's own axes.
    /// </summary>
    private Vector3 eulerWithoutFire;
    private Vector3 scale;
    void Start()
    {
        scale = Cube.transform.localScale;
    }

    private DG.Tweening.Sequence _sequence;

    void Update()
    {
        // IsActive is false once a sequence is killed or finished, so timeScale is only written to
        // a live sequence.
        if (_sequence != null && _sequence.IsActive())
        {
            _sequence.timeScale = TimeScaleTree.GeneralScale;
        }
        // 由于动画的设置影响父亲的scale无法起到把自身放大的作用，再此强制放大。
        transform.localScale = transform.parent.localScale;

        switch (CurrentState)
        {
            case State.I:
                // Each face state writes its angles outright every frame, so leaving a spin snaps
                // the cube straight to that face.
                Cube.transform.localEulerAngles = new Vector3(0, 0, 0);
                break;
            case State.II:
                Cube.transform.localEulerAngles = new Vector3(-90, 0, 0);
                break;
            case State.III:
                Cube.transform.localEulerAngles = new Vector3(0, -90, 0);
                break;
            case State.IV:
                Cube.transform.localEulerAngles = new Vector3(0, 90, 0);
                break;
            case State.V:
                Cube.transform.localEulerAngles = new Vector3(0, 90, 90);
                break;
            case State.VI:
                Cube.transform.localEulerAngles = new Vector3(0, 180, 90);
                break;
            case State.Rotating:
                {
                    {
                        // The x rate stays constant, while the y and z rates swing between plus
                        // and minus RotateSpeed as the sine and cosine of time since load; with
                        // the defaults at time 0 the rates are 120, 0 and 180.
                        var sin = Mathf.Sin(TimeScaleTree.GeneralTimeSinceLoad);
                        var cos = Mathf.Cos(TimeScaleTree.GeneralTimeSinceLoad);
                        eulerWithoutFire = new Vector3(
                            RotateSpeed.x,
                            RotateSpeed.y * sin,
                            RotateSpeed.z * cos);
                        // Rate times the general delta gives this frame's turn, applied in the
                        // cube's own space.
                        Cube.transform.Rotate(eulerWithoutFire * TimeScaleTree.GeneralDeltaTime, Space.Self);
                    }
                }
                break;
            case State.Crazy:
                {
                    var sin = Mathf.Sin(TimeScaleTree.GeneralTimeSinceLoad);
                    var cos = Mathf.Cos(TimeScaleTree.GeneralTimeSinceLoad);
                    eulerWithoutFire = new Vector3(
                        RotateSpeed.x,
                        RotateSpeed.y * sin,
                        RotateSpeed.z * cos);
                    // The factor 6 makes the spin faster: with the defaults at time 0 the rates
                    // become 720, 0 and 1080 degrees per second.
                    Cube.transform.Rotate(eulerWithoutFire * TimeScaleTree.GeneralDeltaTime * 6, Space.Self);
                }
                break;
            default: throw new System.ArgumentOutOfRangeException();
        }

        if (ShowFire)
        {
            // Play is called only when stopped, so the particles are not restarted every frame;
            // true includes child systems.
            if (DiceFire.isStopped)
                DiceFire.Play(true);
        }
        else
        {
            if (DiceFire.isPlaying)
                DiceFire.Stop(true);
        }
    }

    public void ShowPunch()
    {
        // A running pop is killed and the stored scale restored first, so the new pop starts from
        // rest instead of mid-growth.
        if (_sequence != null && _sequence.IsActive())
        {
            _sequence.Kill();
            _sequence = null;
            Cube.transform.localScale = scale;
        }
        _sequence = TimeScaleDOTween.Sequence(TimeScaleTree.ScaleType.General);
        // Grows the cube linearly to twice unit scale in 0.1 s, an absolute size not tied to the
        // stored scale; tween2 then eases it back over 0.2 s, 0.3 s in total.
        var tween1 = TimeScaleDOTween.DOScale(TimeScaleTree.ScaleType.General, Cube.transform, Vector3.one * 2, 0.1f).SetEase(Ease.Linear);
        _sequence.Append(tween1);

        var tween2 = TimeScaleDOTween.DOScale(TimeScaleTree.ScaleType.General, Cube.transform, scale, 0.2f).SetEase(Ease.InCubic);
        _sequence.Append(tween2);
    }

    [ContextMenu("Hex")]
    void Hex()
    {
        // Integer division gives 60, so face i gets an x angle of 60 times i: 0, 60, 120 and so
        // on.
        var anglePerHex = 360 / 6;
        for (int i = 0; i < Number.Length; i++)
        {
            Number[i].transform.localEulerAngles =
                Vector3.right * i * anglePerHex;
            Number[i].transform.localPosition = Vector3.zero;
            // After a reset to the center, each face moves back along its own forward by Radius,
            // which places it Radius from the center.
            Number[i].transform.position -= Number[i].transform.forward * Radius;
        }
    }

    [ContextMenu("Cube")]
    void ArrangeCube()
    {
        var anglePerCube = 360 / 4;
        for (int i = 0; i < Number.Length; i++)
        {
            // Faces 0, 1, 4 and 5 turn about x by 0, 90, 270 and 180 degrees, and faces 2 and 3
            // turn about y by plus and minus 90; any face past index 5 keeps its current angles.
            switch (i)
            {
                //前后
                case 0:
                    Number[i].transform.localEulerAngles =
                        Vector3.right * 0;
                    break;
                case 1:
                    Number[i].transform.localEulerAngles =
                        Vector3.right * anglePerCube;
                    break;
                case 2:
                    Number[i].transform.localEulerAngles =
                        Vector3.up * anglePerCube;
                    break;
                case 3:
                    Number[i].transform.localEulerAngles =
                        Vector3.up * -anglePerCube;
                    break;
                case 4:
                    Number[i].transform.localEulerAngles =
                       Vector3.right * anglePerCube * 3;
                    break;
                case 5:
                    Number[i].transform.localEulerAngles =
                       Vector3.right * anglePerCube * 2;
                    break;
            }
            Number[i].transform.localPosition = Vector3.zero;
            Number[i].transform.position -= Number[i].transform.forward * Radius;
        }
    }
}
