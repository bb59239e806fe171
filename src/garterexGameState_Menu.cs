/*
 * Runs the main menu as a state. Enter shows the menu, advances the battlefield, hides the item
 * list and, before any battle has been completed, blocks input until the splash has played. Update
 * skips input while a transition runs or the General time scale is below 1. Otherwise it updates
 * the control hints and handles both devices: the first confirm reveals the items, up and down
 * cycle them with wraparound, and a second confirm stores the chosen mode and device on
 * garterexGame. A coroutine then fades in the mask and moves to the select state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using a;
using b;
using DG.Tweening;
using UnityEngine;

public class garterexGameState_Menu : BaseFSMState
{
  #region Static And Const

  #endregion

  #region Fields


  #endregion

  #region Private

  /// <summary>
  /// True from the start of m_GoSelectPawnScene until its transition call, and blocks all menu
  /// input meanwhile.
  /// </summary>
  bool m_Transitioning;
  /// <summary>
  /// True while the item list is shown; a confirm then picks a mode instead of revealing the list.
  /// </summary>
  bool m_ItemCouldBeChose;

  /// <summary>
  /// Enter never resets it, so the highlighted item carries over when the menu is entered again.
  /// </summary>
  int m_ChoseIndex;

  #endregion

  #region External

  garterexGame_MenuView m_GameView;

  #endregion

  #region Callback

  #endregion

  #region Miscellaneous


  #endregion

  #region Public Methods

  public override void ReceiveMessage(object[] msgArray)
  {
    base.ReceiveMessage(msgArray);
  }

  #endregion

  #region Protected Methods

  public override void Exit()
  {
    garterexGame.Instance.Menu.gameObject.SetActive(false);
  }

  #endregion

  #region Private Methods

  public override void Update()
  {
    if (m_Transitioning)
    {
      return;
    }
    
    if (TimeScaleTree.GeneralScale < 1f)
    {
      return;
    }

    m_ChooseControl();

    m_ProcessInput(garterexInputDeviceManager.Device0);
    m_ProcessInput(garterexInputDeviceManager.Device1);
  }

  /// <summary>
  /// The hint matches the last input kind. A keyboard press shows the recommend hint and hides the
  /// joystick hint. The keyboard hint hides when the press was a valid action for the current
  /// stage: up, down or confirm with the list shown, confirm otherwise. The joystick branch mirrors
  /// this.
  /// </summary>
  void m_ChooseControl()
  {
    Func<bool> startButton = () => 
            garterexInputDeviceManager.Device0.OnUp || 
            garterexInputDeviceManager.Device0.OnDown || 
            garterexInputDeviceManager.Device0.OnConfirm || 
            garterexInputDeviceManager.Device1.OnUp ||
            garterexInputDeviceManager.Device1.OnDown ||
            garterexInputDeviceManager.Device1.OnConfirm;
    Func<bool> menuButton = () =>
            garterexInputDeviceManager.Device0.OnConfirm ||
            garterexInputDeviceManager.Device1.OnConfirm;
    
    if (garterexInputDeviceManager.AnyKeyboardButtonDown())
    {
      m_GameView.ShowRecommendTutorial();
      var result = m_ItemCouldBeChose ? startButton.Invoke() : menuButton.Invoke();
      if (result)
      {
        m_GameView.HideKeyboardControlTutorial();
      }
      else
      {
        m_GameView.ShowKeyboardControlTutorial();
      }

      m_GameView.HideJoystickControlTutorial();
    }
    else if (garterexInputDeviceManager.AnyJoystickButtonDown() ||
        garterexInputDeviceManager.Device0.Any || garterexInputDeviceManager.Device1.Any)
    {
      m_GameView.HideRecommendTutorial();
      var result = m_ItemCouldBeChose ? startButton.Invoke() : menuButton.Invoke();
      if (result)
      {
        m_GameView.HideJoystickControlTutorial();
      }
      else
      {
        m_GameView.ShowJoystickControlTutorial();
      }

      m_GameView.HideKeyboardControlTutorial();
    }
  }

  void m_ProcessInput(garterexInputDevice device)
  {
    // A confirm from the other device in the same frame must not start a second transition.
    if (m_Transitioning)
    {
      return;
    }

    if(device.OnUp)
    {
      if (m_ItemCouldBeChose)
      {
        // The old item fades out and the index wraps from 0 to the last child (3 items: 0 becomes
        // 2). The new item slides in from 2 units below.
        m_ChoseItemReset(m_GameView.Items.GetChild(m_ChoseIndex), false, true);
        m_ChoseIndex--;
        if (m_ChoseIndex == -1)
        {
          m_ChoseIndex = m_GameView.Items.childCount - 1;
        }

        m_ChoseItemReset(m_GameView.Items.GetChild(m_ChoseIndex), true, false);
      }
    }
    else if(device.OnDown)
    {
      if (m_ItemCouldBeChose)
      {
        m_ChoseItemReset(m_GameView.Items.GetChild(m_ChoseIndex), false, false);
        // Wraps from the last child to 0; the new item slides down from 2 units above.
        m_ChoseIndex++;
        if (m_ChoseIndex == m_GameView.Items.childCount)
        {
          m_ChoseIndex = 0;
        }

        m_ChoseItemReset(m_GameView.Items.GetChild(m_ChoseIndex), true, true);
      }
    }
    else if(device.OnConfirm)
    {
      if (m_ItemCouldBeChose)
      {
        // Index 0 is the random-rival single mode, 1 is two-player or the Bolt server or client
        // role, and 2 is watch; any other index leaves the previous mode unchanged.
        if (m_ChoseIndex == 0)
        {
          garterexGame.Instance.CurrentModeType = garterexGame.ModeType.SingleRandomRival03;
        }
        else if (m_ChoseIndex == 1)
        {
          if (BoltNetwork.IsServer)
          {
            garterexGame.Instance.CurrentModeType = garterexGame.ModeType.Server;
          }
          else if (BoltNetwork.IsClient)
          {
            garterexGame.Instance.CurrentModeType = garterexGame.ModeType.Client;
          }
          else
          {
            garterexGame.Instance.CurrentModeType = garterexGame.ModeType.Two;
          }
        }
        else if (m_ChoseIndex == 2)
        {
          garterexGame.Instance.CurrentModeType = garterexGame.ModeType.Watch;
        }

        // The battle state compares this device with Device0 to decide which side the human plays
        // in single modes.
        garterexGame.Instance.MenuConfirmDevice = device;
        garterexGame.Instance.StartCoroutine(m_GoSelectPawnScene());
      }
      else
      {
        // The first confirm reveals the list: the current item animates in and the others are
        // hidden at once with alpha 0.
        m_ItemCouldBeChose = true;
        m_GameView.Items.gameObject.SetActive(true);

        for (int i = 0; i < m_GameView.Items.childCount; i++)
        {
          if (i == m_ChoseIndex)
          {
            m_ChoseItemReset(m_GameView.Items.GetChild(m_ChoseIndex), true, false);
          }
          else
          {
            m_ChoseItemActive(m_GameView.Items.GetChild(i), false);
          }
        }
      }
    }
    else if(device.OnCancel)
    {
      // Cancel hides the list but keeps m_ChoseIndex.
      m_ItemCouldBeChose = false;
      m_GameView.Items.gameObject.SetActive(false);
    }
  }

  void m_ChoseItemActive(Transform rectTransform, bool active)
  {
    a3InkSpriterMkIIIRenderer renderer = rectTransform.GetComponent<a3InkSpriterMkIIIRenderer>();
    if(active)
    {
      renderer.SetColorMultiplierAlpha(1f);
    }
    else
    {
      renderer.SetColorMultiplierAlpha(0f);
    }
  }

  /// <summary>
  /// Kills running tweens on the item and its renderer first, so fast repeated presses don't leave
  /// overlapping tweens. Activating starts the item at ±2 and slides it to 0 over 0.5 while it
  /// fades in from 0 over 0.3. Deactivating only fades it out over 0.15 and leaves its position
  /// alone.
  /// </summary>
  void m_ChoseItemReset(Transform rectTransform, bool active, bool fromAbove)
  {
    a3InkSpriterMkIIIRenderer renderer = rectTransform.GetComponent<a3InkSpriterMkIIIRenderer>();
     
    rectTransform.DOKill();
    renderer.DOKill();
    if(active)
    {
      // Item starts 2 units above or below and slides to 0; fromAbove true starts above.
      rectTransform.localPosition = Vector3.up * 2 * (fromAbove ? 1 : -1);
      TimeScaleDOTween.DOLocalMoveY(TimeScaleTree.ScaleType.General, rectTransform, 0.0f, .5f)
          .SetEase(Ease.OutCubic);

      renderer.SetColorMultiplierAlpha(0f);
      renderer.MultiplierFadeTo(TimeScaleTree.ScaleType.General, 1f, 0.3f);
    }
    else
    {
      renderer.MultiplierFadeTo(TimeScaleTree.ScaleType.General, 0f, 0.15f);
    }
  }

  public override void SetupDefinition(ref FSMStateType type, ref List<Type> states)
  {
  }

  public override void Enter()
  {
    m_GameView = garterexGame.Instance.MenuView;
    
    garterexHUDManager.Instance.Loading.ShowOrHide(false, 0f, 2f);
    garterexGame.Instance.Menu.gameObject.SetActive(true);

    garterexBattleFieldManager.Instance.Next();

    m_GameView.LogoReset();

    m_ItemCouldBeChose = false;
    m_GameView.Items.gameObject.SetActive(false);
    
    // Only before the first completed battle: input stays off until the splash finishes.
    if (garterexGame.Instance.CompleteBattleCount == 0)
    {
      garterexInputDeviceManager.SetEnable(false);

      m_GameView.Splash.PlayOnce(() =>
      {
        garterexInputDeviceManager.SetEnable(true);
      });
    }
  }

  /// <summary>
  /// The mask colour tweens over 0.8 seconds but the transition fires after 0.4, so the select
  /// state starts while the mask is still fading. m_Transitioning is cleared only after
  /// DoTransition.
  /// </summary>
  IEnumerator m_GoSelectPawnScene()
  {
    m_Transitioning = true;

    SpriteRenderer maskRenderer = garterexGame.Instance.MaskRenderer;

    TimeScaleDOTween.DOColor(TimeScaleTree.ScaleType.General ,maskRenderer, garterexGame.Instance.MaskRendererColor, .8f);

    m_GameView.AllFadeOut();

    yield return TimeScaleTree.WaitForSeconds(.4f, TimeScaleTree.ScaleType.General);
    
    DoTransition(typeof(garterexGameState_Select));
    m_Transitioning = false;
  }

  #endregion

  #region MonoBehaviour Methods
  #endregion

  #region Callback Handlers


  #endregion

  #region Miscellaneous

  #endregion
}
