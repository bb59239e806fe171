/*
 * Drives the pause menu from two input devices. Each frame, Update plays a sound for the pressed
 * key and then either hides the panel, moves the highlight among the current button's siblings
 * with wrap-around, confirms, or cancels. Confirming may send a ButtonMessage_ message handled by
 * the methods at the bottom, hide one object and open another, moving the highlight into it.
 * Cancel jumps to the button's CancelButton and confirms it, so back-navigation reuses the confirm
 * path. Show resets to the base panel and stores the callback that Hide invokes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class garterexPausePanel : MonoBehaviour
{
    public RectTransform BasePanel;
    public RectTransform LanguagePanel;
    public RectTransform QualityPanel;
    public RectTransform ScreenPanel;

    [Header("Other")]
    public float EnableSize = 4;
    public float DisableSize = 3;
    public Color EnableColor = new Color(1f, 1f, 1f, 0.5f);
    public Color DisableColor = new Color(1f, 1f, 1f, 0.25f);

    private garterexPausePanelButton currentButton;

    public garterexPausePanelButton InitButton;

    private System.Action callback_Hide;

    private void Awake()
    {
        // Every button, including those under inactive sub-panels, starts in the unhighlighted
        // style.
        var allPausePanelButton = GetComponentsInChildren<garterexPausePanelButton>(true);
        foreach(var b in allPausePanelButton)
        {
            SetButtonStyle(b, false);
        }
    }

    void Update()
    {

        // The sound and action chains each act on only their first match, and they are ordered
        // differently: the action chain puts Command first.
        if (garterexInputDeviceManager.Device0.OnUp || garterexInputDeviceManager.Device1.OnUp)
        {
            AudioController.Play("PauseChange");
        }
        else if (garterexInputDeviceManager.Device0.OnDown || garterexInputDeviceManager.Device1.OnDown)
        {
            AudioController.Play("PauseChange");
        }
        else if (garterexInputDeviceManager.Device0.OnConfirm || garterexInputDeviceManager.Device1.OnConfirm)
        {
            AudioController.Play("PauseConfirm");
        }
        else if (garterexInputDeviceManager.Device0.OnCancel || garterexInputDeviceManager.Device1.OnCancel)
        {
            AudioController.Play("PauseChange");
        }
        else if (garterexInputDeviceManager.Device0.OnCommand || garterexInputDeviceManager.Device1.OnCommand)
        {
            AudioController.Play("PauseConfirm");
        }


        if (garterexInputDeviceManager.Device0.OnCommand || garterexInputDeviceManager.Device1.OnCommand)
        {
            Hide();
        }
        else if (garterexInputDeviceManager.Device0.OnUp || garterexInputDeviceManager.Device1.OnUp)
        {
            MoveToNear(true);
        }
        else if (garterexInputDeviceManager.Device0.OnDown || garterexInputDeviceManager.Device1.OnDown)
        {
            MoveToNear(false);
        }
        else if (garterexInputDeviceManager.Device0.OnConfirm || garterexInputDeviceManager.Device1.OnConfirm)
        {
            Pass();
        }
        else if (garterexInputDeviceManager.Device0.OnCancel || garterexInputDeviceManager.Device1.OnCancel)
        {
            Cancel();
        }
    }

    private void MoveToNear(bool isUp)
    {
        // The index wraps around: with 4 siblings, up from 0 gives -1, which becomes 3, and down
        // from 3 gives 4, which becomes 0; every sibling needs a garterexPausePanelButton.
        var index = currentButton.transform.GetSiblingIndex();
        index += isUp ? -1 : 1;
        if (index == -1)
        {
            index = currentButton.transform.parent.childCount - 1;
        }
        else if (index == currentButton.transform.parent.childCount)
        {
            index = 0;
        }
        SetButtonStyle(currentButton, false);
        currentButton = currentButton.transform.parent.GetChild(index).GetComponent<garterexPausePanelButton>();
        SetButtonStyle(currentButton, true);
    }

    private void Pass()
    {
        // The message name is ButtonMessage_ plus the button's GameObject name, so a button named
        // Resume calls ButtonMessage_Resume; renaming the object breaks the link.
        if (currentButton.ContainMessage)
        {
            SendMessage("ButtonMessage_" + currentButton.name);
        }

        if (currentButton.DeactiveObj) currentButton.DeactiveObj.SetActive(false);
        if (currentButton.ActiveObj)
        {
            currentButton.ActiveObj.SetActive(true);
            SetButtonStyle(currentButton, false);
            // The highlight moves to the child at ActiveButtonIndexInObj inside the newly shown
            // object.
            var index = currentButton.ActiveButtonIndexInObj;
            var targetTransform = currentButton.ActiveObj.transform.GetChild(index);
            currentButton = targetTransform.GetComponent<garterexPausePanelButton>();
            SetButtonStyle(currentButton, true);
        }
    }

    private void Cancel()
    {
        // Cancel is handled by confirming CancelButton as if it had been chosen.
        SetButtonStyle(currentButton, false);
        currentButton = currentButton.CancelButton;
        Pass();
    }

    public void Show(System.Action callback_Hide)
    {
        // Only the base panel starts visible, and the highlight resets to InitButton each time.
        this.callback_Hide = callback_Hide;
        gameObject.SetActive(true);
        BasePanel.gameObject.SetActive(true);
        LanguagePanel.gameObject.SetActive(false);
        QualityPanel.gameObject.SetActive(false);
        ScreenPanel.gameObject.SetActive(false);
        currentButton = InitButton;
        SetButtonStyle(currentButton, true);
        AudioController.Play("PauseChange");
    }

    public void Hide()
    {
        // The highlight is cleared before deactivating so the next Show starts from a clean style.
        SetButtonStyle(currentButton, false);
        gameObject.SetActive(false);
        callback_Hide();
    }

    private void SetButtonStyle(Component b, bool isEnable)
    {
        // By default the highlighted button is scale 4 versus 3, and every child Graphic has alpha
        // 0.5 versus 0.25.
        b.transform.localScale = (isEnable ? EnableSize : DisableSize) * Vector3.one;
        foreach (var g in b.GetComponentsInChildren<Graphic>())
        {
            g.color = isEnable ? EnableColor : DisableColor;
        }
    }

    #region 每个函数处理一个按钮

    [a.DoNotRename]
    public void ButtonMessage_Resume()
    {
        Hide();
    }

    [a.DoNotRename]
    public void ButtonMessage_ReturnToMenu()
    {
        Hide();
        // All tweens are killed before scene 0 is reloaded so that none outlive the current
        // scene's objects.
        DG.Tweening.DOTween.KillAll();

        SceneManager.LoadScene(0);
    }

    [a.DoNotRename]
    public void ButtonMessage_Exit()
    {
        Application.Quit();
    }

    [a.DoNotRename]
    public void ButtonMessage_Cn()
    {
        garterexLocalizationCenter.Instance.SetCurrentType(garterexLocalizationCenter.Type.Cn);
        garterexLocalizationCenter.Instance.ForceRefreshAll();
    }

    [a.DoNotRename]
    public void ButtonMessage_Eng()
    {
        garterexLocalizationCenter.Instance.SetCurrentType(garterexLocalizationCenter.Type.Eng);
        garterexLocalizationCenter.Instance.ForceRefreshAll();
    }

    [a.DoNotRename]
    public void ButtonMessage_FullScreen()
    {
        var r = Screen.currentResolution;
        // Switches to exclusive fullscreen at the display's current resolution and refresh rate.
        Screen.SetResolution(r.width, r.height, FullScreenMode.ExclusiveFullScreen, r.refreshRate);
    }

    [a.DoNotRename]
    public void ButtonMessage_Normal()
    {
        // Sets the canvas render size to 1280x720 with grayscale off; Retro uses 854x480 with half
        // grayscale, and Unbearable uses 256x144 with point filtering for blocky pixels.
        garterexFixResolutionCanvas.Instance.ResolutionX = 1280;
        garterexFixResolutionCanvas.Instance.ResolutionY = 720;
        garterexFixResolutionCanvas.Instance.RefreshRt(FilterMode.Bilinear);
        garterexBattleCamera.Instance.SetGrayScale(0);
    }

    [a.DoNotRename]
    public void ButtonMessage_Retro()
    {
        garterexFixResolutionCanvas.Instance.ResolutionX = 854;
        garterexFixResolutionCanvas.Instance.ResolutionY = 480;
        garterexFixResolutionCanvas.Instance.RefreshRt(FilterMode.Bilinear);
        garterexBattleCamera.Instance.SetGrayScale(0.5f);
    }

    [a.DoNotRename]
    public void ButtonMessage_Unbearable()
    {
        garterexFixResolutionCanvas.Instance.ResolutionX = 256;
        garterexFixResolutionCanvas.Instance.ResolutionY = 144;
        garterexFixResolutionCanvas.Instance.RefreshRt(FilterMode.Point);
        garterexBattleCamera.Instance.SetGrayScale(0);
    }

    [a.DoNotRename]
    public void ButtonMessage_Window0()
    {
        // Windowed modes set the window size directly, 1280x720 here and 1024x576 below.
        Screen.SetResolution(1280, 720, FullScreenMode.Windowed);
    }

    [a.DoNotRename]
    public void ButtonMessage_Window1()
    {
        Screen.SetResolution(1024, 576, FullScreenMode.Windowed);
    }
    #endregion
}
