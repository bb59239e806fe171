/*
 * Recolors a particle system's start color and a sprite on the same object to one of two preset
 * colors.
 */
using UnityEngine;

public class garterexSimpleSkin : MonoBehaviour
{
    private ParticleSystem _particleSystem;
    private SpriteRenderer _spriteRenderer;

    public bool Enable = true;

    public Color Color0 = Color.white;

    public Color Color1 = new Color(1f, 0.5f, 0.5f);

    private void Awake()
    {
        _particleSystem = GetComponent<ParticleSystem>();
        _spriteRenderer = GetComponent<SpriteRenderer>();
    }

    public void SwitchColor(int index)
    {
        if (!Enable) return;
        // Index 0 picks Color0 and 1 picks Color1; any other index, or Enable off, changes
        // nothing.
        switch (index)
        {
            case 0:
                ApplyColor(Color0);
                break;
            case 1:
                ApplyColor(Color1);
                break;
        }
    }

    private void ApplyColor(Color color)
    {
        // Either component may be missing; only those present are colored.
        if (_particleSystem)
        {
            var main = _particleSystem.main;
            main.startColor = color;
        }

        if (_spriteRenderer) _spriteRenderer.color = color;
    }
}
