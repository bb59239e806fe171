using System;
using UnityEngine;

/// <summary>
/// Two face layers: a non-None layer 1 face overrides layer 0. Each may expire back to its default
/// after a duration measured on General time.
/// </summary>
public class a3FacePresentation : MonoBehaviour
{
    public enum PawnFaceTypeLayer0
    {
        Fine,
        Angry
    }
    public enum PawnFaceTypeLayer1
    {
        None, Sad, Bland
    }

    /// <summary>
    /// s2 is when layer 0 was set, s3 its lifetime; non-positive means never expire.
    /// </summary>
    PawnFaceTypeLayer0 f0;
    float s2;
    float s3;

    PawnFaceTypeLayer1 f1;
    /// <summary>
    /// s0 is when layer 1 was set, s1 its lifetime; non-positive means never expire.
    /// </summary>
    float s0;
    float s1;
    public GameObject FaceFine, FaceSad, FaceAngry, FaceBland;

    GameObject[] f;
    SpriteRenderer[] sprs;
    Color[] defaultColors;

    public Color Multiplier = Color.white;

    void Awake()
    {
        f = new[] { FaceFine, FaceSad, FaceAngry, FaceBland };
        // Includes inactive children so hidden faces keep their original colors and get the
        // multiplier.
        sprs = GetComponentsInChildren<SpriteRenderer>(true);
        defaultColors = new Color[sprs.Length];
        for (int i = 0; i < defaultColors.Length; i++)
        {
            defaultColors[i] = sprs[i].color;
        }
    }

    void Update()
    {
        if (s3 > 0)
        {
            if (f0 != PawnFaceTypeLayer0.Fine)
            {
                // Set at 10 on General time with expire 2, this reverts once General time passes
                // 12.
                if (TimeScaleTree.GeneralTimeSinceLoad - s2 > s3)
                {
                    f0 = PawnFaceTypeLayer0.Fine;
                }
            }
        }

        if (s1 > 0)
        {
            if (f1 != PawnFaceTypeLayer1.None)
            {
                if (TimeScaleTree.GeneralTimeSinceLoad - s0 > s1)
                {
                    f1 = PawnFaceTypeLayer1.None;
                }
            }
        }

        for (int i = 0; i < sprs.Length; i++)
        {
            SpriteRenderer spriteRenderer = sprs[i];
            // Applied from the base colors each frame so multipliers never compound.
            spriteRenderer.color = defaultColors[i] * Multiplier;
        }
    }

    /// <summary>
    /// Runs after Update so expiry reverts are shown the same frame.
    /// </summary>
    void LateUpdate()
    {
        if (f1 == PawnFaceTypeLayer1.None)
            switch (f0)
            {
                case PawnFaceTypeLayer0.Fine:
                    Show(f, FaceFine);
                    break;
                case PawnFaceTypeLayer0.Angry:
                    Show(f, FaceAngry);
                    break;
                default:
                    throw new ArgumentOutOfRangeException("type", f0, null);
            }
        else if (f1 == PawnFaceTypeLayer1.Sad)
            Show(f, FaceSad);
        else if (f1 == PawnFaceTypeLayer1.Bland)
            Show(f, FaceBland);

    }

    public void SetSortingOrder(int order)
    {
        for (int i = 0; i < sprs.Length; i++)
        {
            sprs[i].sortingOrder = order;
        }
    }

    /// <summary>
    /// Default -1 keeps the face until replaced.
    /// </summary>
    public void SetLayer0(PawnFaceTypeLayer0 typeLayer0, float expire = -1f)
    {
        s2 = TimeScaleTree.GeneralTimeSinceLoad;
        s3 = expire;
        f0 = typeLayer0;
    }

    public void SetLayer1(PawnFaceTypeLayer1 typeLayer1, float expire = -1f)
    {
        s0 = TimeScaleTree.GeneralTimeSinceLoad;
        s1 = expire;
        f1 = typeLayer1;
    }


    static void SetActive(GameObject go, bool active)
    {
        if (go.activeSelf != active)
        {
            go.SetActive(active);
        }
    }

    /// <summary>
    /// Exactly one face active; toggles only on change to avoid redundant SetActive calls.
    /// </summary>
    static void Show(GameObject[] array, GameObject useThisGameObject)
    {
        for (int i = 0; i < array.Length; i++)
        {
            if (array[i] == useThisGameObject)
                SetActive(array[i], true);
            else
                SetActive(array[i], false);
        }
    }


    public void SetColorMultiplier(Color m)
    {
        Multiplier = m;
    }
}
