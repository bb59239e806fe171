/*
 * Shows one of four face objects chosen from two layers of expression. A non-None layer 1 (Sad,
 * Bland) overrides layer 0 (Fine, Angry). Each layer can expire after a span measured on the
 * General clock, falling back to Fine or None. Update handles expiry and tints every sprite.
 * LateUpdate then activates the single face that wins.
 */
using System;
using UnityEngine;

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
    /// layer0SetTime is when layer 0 was set, layer0Expire its lifetime; non-positive means never expire.
    /// </summary>
    PawnFaceTypeLayer0 layer0Face;
    float layer0SetTime;
    float layer0Expire;

    PawnFaceTypeLayer1 layer1Face;
    /// <summary>
    /// layer1SetTime is when layer 1 was set, layer1Expire its lifetime; non-positive means never expire.
    /// </summary>
    float layer1SetTime;
    float layer1Expire;
    public GameObject FaceFine, FaceSad, FaceAngry, FaceBland;

    GameObject[] faces;
    SpriteRenderer[] sprs;
    Color[] defaultColors;

    public Color Multiplier = Color.white;

    void Awake()
    {
        faces = new[] { FaceFine, FaceSad, FaceAngry, FaceBland };
        // Includes inactive children, so hidden faces share the tint and the sorting order.
        sprs = GetComponentsInChildren<SpriteRenderer>(true);
        defaultColors = new Color[sprs.Length];
        for (int i = 0; i < defaultColors.Length; i++)
        {
            defaultColors[i] = sprs[i].color;
        }
    }

    void Update()
    {
        if (layer0Expire > 0)
        {
            if (layer0Face != PawnFaceTypeLayer0.Fine)
            {
                // Example: Angry set at General time 10 with an expire of 2 reverts once that
                // clock passes 12. A paused General clock holds the face.
                if (TimeScaleTree.GeneralTimeSinceLoad - layer0SetTime > layer0Expire)
                {
                    layer0Face = PawnFaceTypeLayer0.Fine;
                }
            }
        }

        if (layer1Expire > 0)
        {
            if (layer1Face != PawnFaceTypeLayer1.None)
            {
                if (TimeScaleTree.GeneralTimeSinceLoad - layer1SetTime > layer1Expire)
                {
                    layer1Face = PawnFaceTypeLayer1.None;
                }
            }
        }

        for (int i = 0; i < sprs.Length; i++)
        {
            SpriteRenderer spriteRenderer = sprs[i];
            // Tinted from the colors captured in Awake, so the multiplier never compounds across
            // frames.
            spriteRenderer.color = defaultColors[i] * Multiplier;
        }
    }

    void LateUpdate()
    {
        // Layer 0 decides only while layer 1 is None.
        if (layer1Face == PawnFaceTypeLayer1.None)
            switch (layer0Face)
            {
                case PawnFaceTypeLayer0.Fine:
                    Show(faces, FaceFine);
                    break;
                case PawnFaceTypeLayer0.Angry:
                    Show(faces, FaceAngry);
                    break;
                default:
                    throw new ArgumentOutOfRangeException("type", layer0Face, null);
            }
        else if (layer1Face == PawnFaceTypeLayer1.Sad)
            Show(faces, FaceSad);
        else if (layer1Face == PawnFaceTypeLayer1.Bland)
            Show(faces, FaceBland);

    }

    public void SetSortingOrder(int order)
    {
        for (int i = 0; i < sprs.Length; i++)
        {
            sprs[i].sortingOrder = order;
        }
    }

    public void SetLayer0(PawnFaceTypeLayer0 typeLayer0, float expire = -1f)
    {
        // Stamped on the General clock, which is the time Update compares against. The default
        // expire of -1 keeps the face until it is replaced.
        layer0SetTime = TimeScaleTree.GeneralTimeSinceLoad;
        layer0Expire = expire;
        layer0Face = typeLayer0;
    }

    public void SetLayer1(PawnFaceTypeLayer1 typeLayer1, float expire = -1f)
    {
        layer1SetTime = TimeScaleTree.GeneralTimeSinceLoad;
        layer1Expire = expire;
        layer1Face = typeLayer1;
    }


    static void SetActive(GameObject go, bool active)
    {
        // Toggles only on change, which avoids redundant activation calls each frame.
        if (go.activeSelf != active)
        {
            go.SetActive(active);
        }
    }

    static void Show(GameObject[] array, GameObject useThisGameObject)
    {
        for (int i = 0; i < array.Length; i++)
        {
            // A target that is not in the array leaves every face hidden.
            if (array[i] == useThisGameObject)
                SetActive(array[i], true);
            else
                SetActive(array[i], false);
        }
    }


    public void SetColorMultiplier(Color m)
    {
        // Applied on the next Update.
        Multiplier = m;
    }
}
