/*
 * Applies the localized sprite for Key to a SpriteRenderer or UI Image on the same object, both on
 * enable and when the center calls RefreshSprite. The center's Awake must have run first.
 */
using UnityEngine;
using UnityEngine.UI;

public class garterexLocalizationRenderer : MonoBehaviour
{
    public string Key = string.Empty;
    private SpriteRenderer render;
    private Image ui;

    void OnEnable()
    {
        RefreshSprite();
    }

    public void RefreshSprite()
    {
        render = GetComponent<SpriteRenderer>();
        ui = GetComponent<Image>();
        if (render)
        {
            render.sprite = garterexLocalizationCenter.Instance.GetSprite(Key);
        }
        if (ui)
        {
            ui.sprite = garterexLocalizationCenter.Instance.GetSprite(Key);
        }
    }
}
