/*
 * Holds named color schemes for one arena, each a list of sprite renderers with target colors plus
 * a global pawn ambient color. SwitchInstantly writes the colors and the shader global at once,
 * while SwitchInterpolation tweens them and keeps the tweens so the next switch can kill them.
 * _currentScheme records the last applied index, so Refresh can reapply it. UpdateColorScheme and
 * RecordSpriteColorData capture the current colors of every child SpriteRenderer into a scheme.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class garterexBattleField : MonoBehaviour {
	
	
    [System.Serializable]
    public class ColorScheme
    {
        public string Name;
		public Color PawnAmbientColor;
        public List<Pair> RendererAndColor;
    }

    [System.Serializable]
    public class Pair
    {
        public SpriteRenderer Renderer;
        public Color Color;

        /// <summary>
        /// Seconds before this renderer's color tween starts during an interpolated switch.
        /// </summary>
        public float SwitchDelay;
    }

    public List<ColorScheme> ColorSchemeList;

    private int _currentScheme;

    /// <summary>
    /// Running switch tweens are kept here so a new switch can stop them before starting its own.
    /// </summary>
    private List<Tween> _tweenList = new List<Tween>();

    /// <summary>
    /// Replaces the scheme's renderer list with the children's current colors; every new Pair has
    /// SwitchDelay 0, and the name and ambient color are left as they were.
    /// </summary>
    public void UpdateColorScheme(int schemeIndex)
    {
        ColorScheme sc = ColorSchemeList[schemeIndex];

        SpriteRenderer[] allRenderer = GetComponentsInChildren<SpriteRenderer>();

        List<Pair> pairList = new List<Pair>();

        foreach (SpriteRenderer sr in allRenderer)
        {
            Pair p = new Pair();
            p.Renderer = sr;
            p.Color = sr.color;
            pairList.Add(p);
        }

        sc.RendererAndColor = pairList;
    }

    public void Refresh()
    {
        SwitchInstantly(_currentScheme);
    }

    public void SwitchInstantly(int schemeIndex)
    {
        ColorScheme sc = ColorSchemeList[schemeIndex];

        foreach(Pair p in sc.RendererAndColor)
        {
            p.Renderer.color = p.Color;
        }

        // The ambient color is a shader global, so it changes every material that reads
        // _PawnAmbientColor, not just this arena's sprites.
        Shader.SetGlobalColor("_PawnAmbientColor", sc.PawnAmbientColor);
        _currentScheme = schemeIndex;
    }

    public void SwitchInterpolation(int schemeIndex, float switchDuration)
    {
        foreach(Tween t in _tweenList)
        {
            // Kill(false) stops without completing, so the colors stay wherever the old tween left
            // them and the new tweens start from there.
            t.Kill(false);
        }
        _tweenList.Clear();

        ColorScheme sc = ColorSchemeList[schemeIndex];

        foreach(Pair p in sc.RendererAndColor)
        {
            // With SetSpeedBased the last argument is a speed, passed as 1 / switchDuration.
            Tween t = TimeScaleDOTween.DOColor(TimeScaleTree.ScaleType.General,p.Renderer, p.Color, 1 / switchDuration).SetSpeedBased().SetDelay(p.SwitchDelay);
            _tweenList.Add(t);
        }

        // The ambient color at call time is captured so the float tween from 0 to 1 blends from it
        // to the scheme's color; at speed 1 / switchDuration that takes switchDuration seconds,
        // for example 2 seconds at the default.
        Color currentColor = Shader.GetGlobalColor("_PawnAmbientColor");
        Tween tw = TimeScaleDOTween.Float(TimeScaleTree.ScaleType.General, 0, 1, 1 / switchDuration, (float v) =>
        {
            Color c = Color.Lerp(currentColor, sc.PawnAmbientColor, v);
            Shader.SetGlobalColor("_PawnAmbientColor", c);
        }).SetSpeedBased();
        _tweenList.Add(tw);

        _currentScheme = schemeIndex;
    }

    public void NextInterpolation(string nextMode)
    {
        int index = -1;

        for (int i = 0; i < ColorSchemeList.Count; i++)
        {
            ColorScheme cs = ColorSchemeList[i];

            if (cs.Name == nextMode)
            {
                index = i;
                break;
            }
        }

        // A name that matches no scheme leaves -1, which the list indexer in SwitchInterpolation
        // rejects with ArgumentOutOfRangeException.
        _currentScheme = index;

        SwitchInterpolation(_currentScheme, 2);
    }

    /// <summary>
    /// Editor context-menu action that appends a new unnamed scheme with a white ambient color from
    /// the current child sprite colors.
    /// </summary>
    [ContextMenu("Record ColorScheme")]
    public void RecordSpriteColorData()
    {
        SpriteRenderer[] allRenderer = GetComponentsInChildren<SpriteRenderer>();

        List<Pair> pairList = new List<Pair>();

        foreach (SpriteRenderer sr in allRenderer)
        {
            Pair p = new Pair();
            p.Renderer = sr;
            p.Color = sr.color;
            pairList.Add(p);
        }

        ColorScheme cs = new ColorScheme();
		cs.PawnAmbientColor = Color.white;
        cs.RendererAndColor = pairList;

        ColorSchemeList.Add(cs);
    }
}
