/*
 * Animates the main menu: it fades its ink renderers out or restores the logo tint, and shows
 * tutorial panels by cloning a template, fading and sliding the clone in, then fading it out and
 * destroying it on hide. Each Show first hides the clone it made before, so each field holds at
 * most one live clone per tutorial kind.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class garterexGame_MenuView : MonoBehaviour
{
    public garterexSplash Splash;
    public Transform Logo;
    public Transform Items;

    public Transform RecommendTutorial;
    public Transform JoystickControlTutorial;
    public Transform KeyboardControlTutorial;
    
    private GameObject recommendGameObject;
    private GameObject joystickGameObject;
    private GameObject keyboardGameObject;

    private void Awake()
    {
    }

    /// <summary>
    /// DOKill stops running tweens on each renderer so an earlier fade cannot fight the 0.4 s fade
    /// to zero.
    /// </summary>
    public void AllFadeOut()
    {
        var backgroundRenderers = this.transform.GetComponentsInChildren<a3InkSpriterMkIIIRenderer>();
        foreach (var backgroundRenderer in backgroundRenderers)
        {
            backgroundRenderer.DOKill();
            backgroundRenderer.MultiplierFadeTo(TimeScaleTree.ScaleType.General, 0, 0.4f);
        }
    }
    
    /// <summary>
    /// Resets the logo multiplier to white at once, undoing any fade.
    /// </summary>
    public void LogoReset()
    {
        var logoRenderers = this.Logo.GetComponentsInChildren<a3InkSpriterMkIIIRenderer>();
        foreach (var logoRenderer in logoRenderers)
        {
            logoRenderer.SetColorMultiplier(Color.white);
        }
    }

    public void ShowJoystickControlTutorial()
    {
        this.HideJoystickControlTutorial();
        this.joystickGameObject = Menu3DShowTutorial(this.JoystickControlTutorial.gameObject);
    }
    
    /// <summary>
    /// The field is not cleared on hide; once the clone is destroyed, Unity's overloaded bool makes
    /// it false and the hide is skipped.
    /// </summary>
    public void HideJoystickControlTutorial()
    {
        if (this.joystickGameObject)
        {
            Menu3DHideTutorial(this.joystickGameObject);
        }
    }
    
    public void ShowKeyboardControlTutorial()
    {
        this.HideKeyboardControlTutorial();
        this.keyboardGameObject = Menu3DShowTutorial(this.KeyboardControlTutorial.gameObject);
    }
    
    public void HideKeyboardControlTutorial()
    {
        if (this.keyboardGameObject)
        {
            Menu3DHideTutorial(this.keyboardGameObject);
        }
    }

    public void ShowRecommendTutorial()
    {
        this.HideRecommendTutorial();
        this.recommendGameObject = Menu3DShowTutorial(this.RecommendTutorial.gameObject);
    }

    public void HideRecommendTutorial()
    {
        if (this.recommendGameObject)
        {
            Menu3DHideTutorial(this.recommendGameObject);
        }
    }

    /// <summary>
    /// The template is copied under the same parent keeping its world position, activated and made
    /// fully transparent; each ink renderer fades to full alpha while the clone slides up from 0.3
    /// below its spot, both over 0.35 s on the General time scale. The template itself is left
    /// untouched.
    /// </summary>
    private static GameObject Menu3DShowTutorial(GameObject gameObject)
    {
        var clone = Instantiate(gameObject, gameObject.transform.parent, true);
        clone.SetActive(true);
        clone.transform.SetPositionAndRotation(gameObject.transform.position, gameObject.transform.rotation);
        var renders = clone.GetComponentsInChildren<a3InkSpriterMkIIIRenderer>();
        foreach (var render in renders)
        {
            render.SetColorMultiplierAlpha(0);
            render.MultiplierFadeTo(TimeScaleTree.ScaleType.General, 1, 0.35f);
        }
        TimeScaleDOTween.DOMoveY(TimeScaleTree.ScaleType.General, clone.transform, clone.transform.position.y - 0.3f, 0.35f, false).From();
        return clone;
    }

    private static void Menu3DHideTutorial(GameObject gameObject)
    {
        var renders = gameObject.GetComponentsInChildren<a3InkSpriterMkIIIRenderer>();
        foreach (var render in renders)
        {
            render.DOKill();
            render.MultiplierFadeTo(TimeScaleTree.ScaleType.General, 0, 0.2f);
        }
        
        // Destroy waits 0.2 s to match the fade, so the clone is removed only once invisible.
        TimeScaleDOTween.DelayedCall(TimeScaleTree.ScaleType.General, 0.2f, () =>
        {
            Destroy(gameObject);
        });
    }
}
