/*
 * SetDir mirrors the root on x and gives each child sprite's x scale the same sign. Child
 * positions are therefore mirrored, while a sprite whose scale was positive ends up unmirrored on
 * screen.
 */
using UnityEngine;

public class garterexVerticalTextSprite : MonoBehaviour
{
    private SpriteRenderer[] renderers;

    // Use this for initialization

    void Awake()
    {
        renderers = GetComponentsInChildren<SpriteRenderer>();
    }

    public void SetDir(bool isFace)
    {
        transform.localScale = new Vector3(isFace ? 1 : -1, 1, 1);

        foreach (var t in renderers)
        {
            Vector3 scaleTemp = t.transform.localScale;
            scaleTemp.x = Mathf.Abs(scaleTemp.x) * (isFace ? 1 : -1);
            t.transform.localScale = scaleTemp;
        }
    }
}
