/*
 * Plays a splash sequence once and then calls back. With the background shown, each of two logos
 * in turn scales down from 1.4× while fading in, plays two sounds, settles, holds and fades out.
 * The background then fades out, the callback runs and the object deactivates. All timing uses the
 * general time scale.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class garterexSplash : MonoBehaviour
{
    public bool HackInEditor;

    public a3InkSpriterMkIIIRenderer Publisher;

    public a3InkSpriterMkIIIRenderer Author;

    public a3InkSpriterMkIIIRenderer BackGround;

    private Action _action;


    public void PlayOnce(Action action)
    {
        this._action = action;
        base.gameObject.SetActive(true);
        base.StartCoroutine(this.Logic());
    }


    private IEnumerator Logic()
    {
        // With HackInEditor set while running in the editor, the sequence is skipped and the
        // callback runs after one frame.
        if (this.HackInEditor && Application.isEditor)
        {
            yield return null;
            this._action();
            base.gameObject.SetActive(false);
            yield break;
        }
        this.BackGround.SetColorMultiplierAlpha(1f);
        this.Publisher.SetColorMultiplierAlpha(0f);
        this.Author.SetColorMultiplierAlpha(0f);
        yield return TimeScaleTree.WaitForSeconds(1f, TimeScaleTree.ScaleType.General);
        yield return PlayLogo(this.Publisher);
        yield return PlayLogo(this.Author);
        float fadeOutDuration = 0.6f;
        this.BackGround.MultiplierFadeTo(TimeScaleTree.ScaleType.General, 0f, fadeOutDuration, 0f);
        yield return TimeScaleTree.WaitForSeconds(fadeOutDuration, TimeScaleTree.ScaleType.General);
        this._action();
        base.gameObject.SetActive(false);
        yield break;
    }


    private static IEnumerator PlayLogo(a3InkSpriterMkIIIRenderer renderer)
    {
        float duration = 0.3f;
        Vector3 originLocalScale = renderer.transform.localScale;
        renderer.transform.localScale = originLocalScale * 1.4f;
        // Scale example: a logo at scale 1 starts at 1.4 and shrinks linearly to 0.96 over 0.3 s
        // while fading in. After the sounds it returns to 1 over 0.1 s, holds for 1 s and fades
        // out over 0.6 s.
        TimeScaleDOTween.DOScale(TimeScaleTree.ScaleType.General, renderer.transform, originLocalScale * 0.96f, duration).SetEase(DG.Tweening.Ease.Linear);
        renderer.MultiplierFadeTo(TimeScaleTree.ScaleType.General, 1f, duration, 0f);
        yield return TimeScaleTree.WaitForSeconds(duration, TimeScaleTree.ScaleType.General);
        AudioController.Play("Logo0");
        AudioController.Play("Logo1", 0.5f, 0f, 0f);
        TimeScaleDOTween.DOScale(TimeScaleTree.ScaleType.General, renderer.transform, originLocalScale, 0.1f).SetEase(DG.Tweening.Ease.Linear);
        yield return TimeScaleTree.WaitForSeconds(1f, TimeScaleTree.ScaleType.General);
        float fadeOutDuration = 0.6f;
        renderer.MultiplierFadeTo(TimeScaleTree.ScaleType.General, 0f, fadeOutDuration, 0f);
        yield return TimeScaleTree.WaitForSeconds(fadeOutDuration, TimeScaleTree.ScaleType.General);
    }
}
