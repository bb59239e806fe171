/*
 * Plays a two-part death caption on SlowMotion time: the dying pawn's name sprite, then the second
 * sprite. Each pops in with a camera shake and two sounds, and then both hide again. Awake hides
 * both sprites and records their starting alpha, so each Show fades back to that alpha.
 */
using UnityEngine;
using DG.Tweening;

public class garterexMomentDieText : MonoBehaviour
{
    public SpriteRenderer Name;
    public SpriteRenderer Zu;

    private float nameStartAlpha;
    private float zuStartAlpha;

    void Awake()
    {
        Name.gameObject.SetActive(false);
        Zu.gameObject.SetActive(false);
        nameStartAlpha = Name.color.a;
        zuStartAlpha = Zu.color.a;
    }

    public void Show(Sprite diePawnName)
    {
        // Timeline from the start: name at 0.2 s, first shake at 0.4, second sprite at 0.8, second
        // shake at 1.0, and both hidden at 2.0.
        var seq = TimeScaleDOTween.Sequence(TimeScaleTree.ScaleType.SlowMotion);
        seq.AppendInterval(0.2f);
        seq.AppendCallback(() =>
        {
            Name.sprite = diePawnName;
            Name.gameObject.SetActive(true);
            // From makes the sprite shrink from 1.4 times its current scale down to that scale.
            TimeScaleDOTween.DOScale(TimeScaleTree.ScaleType.SlowMotion, Name.transform,
                Name.transform.localScale * 1.4f, 0.2f).From().SetEase(Ease.InQuad);
            var color = Name.color;
            // Alpha is reset first because the From fade runs from 0 up to the current alpha, so
            // the fade always ends at the starting alpha whatever the colour was left at.
            color.a = nameStartAlpha;
            Name.color = color;
            TimeScaleDOTween.DOFade(TimeScaleTree.ScaleType.SlowMotion, Name, 0f, 0.2f).From();
        });
        seq.AppendInterval(0.2f);
        seq.AppendCallback(() =>
        {
            garterexBattleCamera.Instance.SetShakeFactor(0.2f);
            garterexBattleCamera.Instance.ShakeTo(TimeScaleTree.ScaleType.SlowMotion, 0f, 0.1f);
            AudioController.Play("Logo0");
            AudioController.Play("Logo1");
        });
        seq.AppendInterval(0.4f);
        seq.AppendCallback(() =>
        {
            Zu.gameObject.SetActive(true);
            TimeScaleDOTween.DOScale(TimeScaleTree.ScaleType.SlowMotion, Zu.transform,
                Zu.transform.localScale * 1.4f, 0.2f).From().SetEase(Ease.InQuad);
            var color = Zu.color;
            color.a = zuStartAlpha;
            Zu.color = color;
            TimeScaleDOTween.DOFade(TimeScaleTree.ScaleType.SlowMotion, Zu, 0f, 0.2f).From();
        });
        seq.AppendInterval(0.2f);
        seq.AppendCallback(() =>
        {
            garterexBattleCamera.Instance.SetShakeFactor(0.2f);
            garterexBattleCamera.Instance.ShakeTo(TimeScaleTree.ScaleType.SlowMotion, 0f, 0.1f);
            AudioController.Play("Logo0");
            AudioController.Play("Logo1");
        });
        seq.AppendInterval(1f);
        seq.AppendCallback(() =>
        {
            Name.gameObject.SetActive(false);
            Zu.gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// Hides both sprites immediately, as Awake does.
    /// </summary>
    public void Clear()
    {
        Name.gameObject.SetActive(false);
        Zu.gameObject.SetActive(false);
    }
}
