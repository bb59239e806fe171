/*
 * Runs one battle as a state. Enter creates input controllers for the current mode, builds a pawn
 * pack for every selected pawn, brings the first pawn of each side into play and wires the HUD and
 * pawn events. Update copies the active pawns' HP, MP, ult and stamina into the battle view every
 * frame, moves the follow markers, and refreshes one pack's live icon per frame in turn. A death
 * runs m_OnPawnDie, which after a delay calls m_SetNextPawn to spawn that side's next pawn or,
 * after its last pawn, show the winner and return to the menu. The "right" team is P1 and the
 * "left" team is P2 throughout.
 */
using System;
using System.Collections.Generic;
using a;
using b;
using DG.Tweening;
using UnityEngine;
using Random = UnityEngine.Random;

public class garterexGameState_Battle : BaseFSMState
{
  #region Static And Const


  #endregion

  #region Fields


  #endregion

  #region Private

  /// <summary>
  /// P1's pawns, built in Enter from the P1 selection lists and drawn on the P1 bars; the pawn in
  /// play is m_RightTeamPawn[m_RightPlayingIndex].
  /// </summary>
  private BattlePawnPack[] m_RightTeamPawn;
  private BattlePawnPack[] m_LeftTeamPawn;
  
  /// <summary>
  /// Index of each team's pawn in play; starts at 0 in Enter and is raised only by m_SetNextPawn,
  /// which stops at the last index.
  /// </summary>
  private int m_RightPlayingIndex;
  private int m_LeftPlayingIndex;

  /// <summary>
  /// Enter creates only the inputers the mode needs, so the rest stay null;
  /// m_SetPawnBrainBehavior(bool, pawn) relies on that same per-mode set.
  /// </summary>
  private garterexPawnInputer_Player m_Player1Inputer;
  private garterexPawnInputer_Player m_Player2Inputer;
  private garterexPawnInputer_BtAi m_Ai1Inputer;
  private garterexPawnInputer_BtAi m_Ai2Inputer;

  /// <summary>
  /// Set once a result is shown, so a later death in the same battle cannot show a second result or
  /// start a second menu transition.
  /// </summary>
  private bool m_GameCompleted;

  #endregion

  #region External

  private garterexGame_BattleView m_GameView;
  /// <summary>
  /// Holds only the most recent death effect, so teardown destroys just that one.
  /// </summary>
  private garterexHitBackExplosion m_BackExplosion;
  
  #endregion

  #region Callback

  #endregion

  #region Miscellaneous

  /// <summary>
  /// Each side's MP tier index from the previous Update, used to detect a rise of exactly one tier.
  /// </summary>
  private int m_P1MpFollowCount;
  private int m_P2MpFollowCount;

  #endregion

  #region Public Methods

  public override void ReceiveMessage(object[] msgArray)
  {
    base.ReceiveMessage(msgArray);
  }

  #endregion

  #region Protected Methods

  /// <summary>
  /// Leaving the state tears down everything Enter and the spawns built.
  /// </summary>
  public override void Exit()
  {
    m_ClearBattleScene();
  }

  #endregion

  #region Private Methods

  void m_ClearBattleScene()
  {
    // The implicit bool check skips inputers this mode never created.
    if (m_Player1Inputer)
    {
      m_Player1Inputer.Destroy();
    }
    
    if (m_Player2Inputer)
    {
      m_Player2Inputer.Destroy();
    }
    
    if (m_Ai1Inputer)
    {
      m_Ai1Inputer.Destroy();
    }
    
    if (m_Ai2Inputer)
    {
      m_Ai2Inputer.Destroy();
    }
    
    
    garterexGame.Instance.Battle.gameObject.SetActive(false);

    // Releases each pack's live texture; the pawns themselves are removed by ClearAllPawn below.
    foreach (BattlePawnPack rightPack in m_RightTeamPawn)
    {
      rightPack.Destroy();
    }

    foreach (BattlePawnPack leftPack in m_LeftTeamPawn)
    {
      leftPack.Destroy();
    }

    garterexPawnManager.Instance.ClearAllPawn();
    a3EffectPool.ClearAll();
    garterexBattleCamera.Instance.ResetShake();
    DOTween.KillAll();
    garterexMomentEffectController.Instance.Clear();

    if (m_BackExplosion)
    {
      UnityEngine.Object.Destroy(m_BackExplosion.gameObject);
    }
  }

  /// <summary>
  /// Reads both active pawns and pushes their values into the view each frame, then refreshes one
  /// pawn pack's icon.
  /// </summary>
  public override void Update()
  {
    garterexBattleCamera.Instance.UpdateInBattle();

    garterexPawn rightTeam = m_RightTeamPawn[m_RightPlayingIndex].Pawn;
    garterexPawn leftTeam = m_LeftTeamPawn[m_LeftPlayingIndex].Pawn;

    m_GameView.P1HpBar.Value01 = rightTeam.CurrentHp01;
    m_GameView.P2HpBar.Value01 = leftTeam.CurrentHp01;

    int enableTierIndex;
    float disableValue;

    // The same tier index and partial value feed both the MP bar and its follow bar, so the two
    // always match.
    rightTeam.GetCurrentMpInfo(out enableTierIndex, out disableValue);

    m_GameView.P1MpBar.FirstEnableTierIndex = enableTierIndex;
    m_GameView.P1MpBar.FirstDisableTierValue01 = disableValue;
    m_GameView.P1MpBarFollow.FirstEnableTierIndex = enableTierIndex;
    m_GameView.P1MpBarFollow.FirstDisableTierValue01 = disableValue;


    leftTeam.GetCurrentMpInfo(out enableTierIndex, out disableValue);

    m_GameView.P2MpBar.FirstEnableTierIndex = enableTierIndex;
    m_GameView.P2MpBar.FirstDisableTierValue01 = disableValue;
    m_GameView.P2MpBarFollow.FirstEnableTierIndex = enableTierIndex;
    m_GameView.P2MpBarFollow.FirstDisableTierValue01 = disableValue;

    // A punch plays only when the tier index rose by exactly one since last frame: 2 then 3 plays
    // ShowPunch(3), while 2 then 4, or any drop, plays nothing.
    if (m_GameView.P1MpBarFollow.FirstEnableTierIndex - m_P1MpFollowCount == 1)
    {
      m_GameView.P1MpBarFollow.ShowPunch(m_GameView.P1MpBarFollow.FirstEnableTierIndex);
    }

    if (m_GameView.P2MpBarFollow.FirstEnableTierIndex - m_P2MpFollowCount == 1)
    {
      m_GameView.P2MpBarFollow.ShowPunch(m_GameView.P2MpBarFollow.FirstEnableTierIndex);
    }
    
    // Saved after the comparison above, so the next frame compares against this frame's value.
    m_P1MpFollowCount = m_GameView.P1MpBarFollow.FirstEnableTierIndex;
    m_P2MpFollowCount = m_GameView.P2MpBarFollow.FirstEnableTierIndex;

    m_GameView.P1UltBar.Value01 = rightTeam.CurrentUlt01;
    m_GameView.P2UltBar.Value01 = leftTeam.CurrentUlt01;

    m_GameView.P1StBar.Value01 = rightTeam.CurrentSt01;
    m_GameView.P2StBar.Value01 = leftTeam.CurrentSt01;
    
    // The background alerts in both Overworked and Down; the foreground is disabled only in Down.
    m_GameView.P1StBar.BackgroundAlert = rightTeam.CurrentStState == garterexPawn.StState.Overworked ||
                                           rightTeam.CurrentStState == garterexPawn.StState.Down;
    m_GameView.P2StBar.BackgroundAlert = leftTeam.CurrentStState == garterexPawn.StState.Overworked ||
                                           leftTeam.CurrentStState == garterexPawn.StState.Down;

    m_GameView.P1StBar.ForegroundDisable = rightTeam.CurrentStState == garterexPawn.StState.Down;
    m_GameView.P2StBar.ForegroundDisable = leftTeam.CurrentStState == garterexPawn.StState.Down;

    // Horizontal unit vector from the P1 pawn to the P2 pawn; with y and z zeroed it is (1,0,0) or
    // (-1,0,0), or zero when both share an x because Unity's Normalize zeroes near-zero vectors.
    Vector3 direction = leftTeam.transform.position - rightTeam.transform.position;
    direction.y = 0;
    direction.z = 0;
    direction.Normalize();

    Vector3 antiDirection = -direction;

    if (rightTeam.Alive)
    {
      m_GameView.P1Follow.gameObject.SetActive(true);

      Bounds bounds = rightTeam.Presentation.BodyRenderer.bounds;
      // The marker sits just outside the body bounds on the side away from the rival: extents.x
      // 0.5 and direction (1,0,0) put it 0.7 left of centre. Vector2.Lerp clamps t at 1, so a long
      // frame snaps it there, and the Vector2 result sets z to 0.
      m_GameView.P1Follow.position = Vector2.Lerp(m_GameView.P1Follow.position,
                bounds.center - (direction * (bounds.extents.x + 0.2f)), TimeScaleTree.GeneralDeltaTime * 25f);
    }
    else
    {
      m_GameView.P1Follow.gameObject.SetActive(false);
    }

    if (leftTeam.Alive)
    {
      m_GameView.P2Follow.gameObject.SetActive(true);

      Bounds bounds = leftTeam.Presentation.BodyRenderer.bounds;
      m_GameView.P2Follow.position = Vector2.Lerp(m_GameView.P2Follow.position,
                bounds.center - (antiDirection * (bounds.extents.x + 0.2f)), TimeScaleTree.GeneralDeltaTime * 25f);
    }
    else
    {
      m_GameView.P2Follow.gameObject.SetActive(false);
    }

    // Team labels aim 0.7 above the head's centre and 0.4 back from the rival, eased a little
    // slower than the follow markers.
    m_GameView.P1Team.position = Vector2.Lerp(m_GameView.P1Team.position,
        rightTeam.Presentation.HeadRenderer.bounds.center + (Vector3.up * 0.7f) - (direction * 0.4f),
        TimeScaleTree.GeneralDeltaTime * 20f);
    
    m_GameView.P2Team.position = Vector2.Lerp(m_GameView.P2Team.position,
        leftTeam.Presentation.HeadRenderer.bounds.center + (Vector3.up * 0.7f) - (antiDirection * 0.4f),
        TimeScaleTree.GeneralDeltaTime * 20f);


    // With P1 left of P2 (x > 0) P1's marker keeps its scale and P2's is mirrored; otherwise,
    // including a zero direction, they swap.
    if (direction.x > 0)
    {
      m_GameView.P1Follow.localScale = new Vector3(1f, 1f, 1f);
      m_GameView.P2Follow.localScale = new Vector3(-1f, 1f, 1f);
    }
    else
    {
      m_GameView.P1Follow.localScale = new Vector3(-1f, 1f, 1f);
      m_GameView.P2Follow.localScale = new Vector3(1f, 1f, 1f);
    }

    // Round robin over both teams: 3 right and 2 left give count 5, so frame 7 refreshes right[2]
    // and frame 8 refreshes left[0]; each pack updates once every count frames.
    int count = m_RightTeamPawn.Length + m_LeftTeamPawn.Length;
    int updateIndex = UnityEngine.Time.frameCount % count;

    if (updateIndex < m_RightTeamPawn.Length)
    {
      m_RightTeamPawn[updateIndex].Update();
    }
    else
    {
      updateIndex -= m_RightTeamPawn.Length;
      m_LeftTeamPawn[updateIndex].Update();
    }
  }

  public override void SetupDefinition(ref FSMStateType mType, ref List<Type> states)
  {
    
  }

  

  /// <summary>
  /// The mode picks who controls each side. In the single modes the device that confirmed in the
  /// menu decides: Device0 plays P1 against an AI P2; any other device means an AI P1 and a human
  /// P2 on Device1.
  /// </summary>
  public override void Enter()
  {
    switch (garterexGame.Instance.CurrentModeType)
    {
      case garterexGame.ModeType.SingleChooseRival:
      case garterexGame.ModeType.SingleRandomRival03:
        if (garterexGame.Instance.MenuConfirmDevice == garterexInputDeviceManager.Device0)
        {
          m_Player1Inputer = garterexPawnInputer_Player.Create(garterexInputDeviceManager.Device0);
          m_Ai2Inputer = garterexPawnInputer_BtAi.Create();
        }
        else
        {
          m_Ai1Inputer = garterexPawnInputer_BtAi.Create();
          m_Player2Inputer = garterexPawnInputer_Player.Create(garterexInputDeviceManager.Device1);
        }

        break;

      case garterexGame.ModeType.Two:
        m_Player1Inputer = garterexPawnInputer_Player.Create(garterexInputDeviceManager.Device0);
        m_Player2Inputer = garterexPawnInputer_Player.Create(garterexInputDeviceManager.Device1);
        break;

      case garterexGame.ModeType.Watch:
        m_Ai1Inputer = garterexPawnInputer_BtAi.Create();
        m_Ai2Inputer = garterexPawnInputer_BtAi.Create();
        break;
      
      // Networked modes create only the local player's inputer; each side's pawn net inputer is
      // handed its pawn too (m_SetPawnBrainBehavior).
      case garterexGame.ModeType.Server:
        m_Player1Inputer = garterexPawnInputer_Player.Create(garterexInputDeviceManager.Device0);
        break;

      case garterexGame.ModeType.Client:
        m_Player2Inputer = garterexPawnInputer_Player.Create(garterexInputDeviceManager.Device0);
        break;
      
      default:
        throw new ArgumentOutOfRangeException();
    }
    
    // Reset and setup scene
    Transform cameraTransform = garterexBattleCamera.Instance.transform;
    // Recentres the camera on x and y but keeps its z.
    cameraTransform.position = new Vector3(0f, 0f, cameraTransform.position.z);
    garterexBattleCamera.Instance.SetSize(7.5f);

    garterexHUDManager.Instance.Loading.ShowOrHide(false, 0f, 1f);
    garterexGame.Instance.Battle.gameObject.SetActive(true);
    
    // Reset and setup UI
    m_GameView = garterexGame.Instance.BattleView;

    m_RightPlayingIndex = 0;
    m_LeftPlayingIndex = 0;
    // Team sizes come from the selection lists; the skin lists, waiting sockets and icons are
    // indexed by the same i, so they need at least as many entries.
    m_RightTeamPawn = new BattlePawnPack[garterexPawnManager.Instance.P1SelectPawnIndexList.Count];
    m_LeftTeamPawn = new BattlePawnPack[garterexPawnManager.Instance.P2SelectPawnIndexList.Count];

    for (int i = 0; i < m_RightTeamPawn.Length; i++)
    {
      int pawnId = garterexPawnManager.Instance.P1SelectPawnIndexList[i];
      int pawnSkin = garterexPawnManager.Instance.P1SelectPawnSkinList[i];

      garterexPawn spawnPawn = garterexPawnManager.Instance.CreatePlayerPawn(pawnId,
          m_GameView.P1WaitingPosSocket[i].position, pawnSkin);
      // Waiting pawns stand at their sockets with physics off until m_SpawnNextPawn turns it on.
      spawnPawn.Presentation.SetFaceDirection(false, false);
      spawnPawn.Rigidbody.simulated = false;
      spawnPawn.Team = garterexPawn.TeamType.P1;

      m_RightTeamPawn[i] = new BattlePawnPack(spawnPawn, pawnId,
          m_GameView.P1Icon.GetPawnIcon(i), true);

      m_GameView.P1Icon.GetPawnIcon(i).FadeIn(0f, .3f);
    }

    for (int i = 0; i < m_LeftTeamPawn.Length; i++)
    {
      int pawnId = garterexPawnManager.Instance.P2SelectPawnIndexList[i];
      int pawnSkin = garterexPawnManager.Instance.P2SelectPawnSkinList[i];

      garterexPawn spawnPawn = garterexPawnManager.Instance.CreatePlayerPawn(pawnId,
          m_GameView.P2WaitingPosSocket[i].position, pawnSkin);
      spawnPawn.Presentation.SetFaceDirection(true, false);
      spawnPawn.Rigidbody.simulated = false;
      spawnPawn.Team = garterexPawn.TeamType.P2;

      m_LeftTeamPawn[i] = new BattlePawnPack(spawnPawn, pawnId,
          m_GameView.P2Icon.GetPawnIcon(i), false);

      m_GameView.P2Icon.GetPawnIcon(i).FadeIn(0f, .3f);
    }

    Vector3 p1SpawnPos = m_GameView.P1SpawnSocket.position;
    Vector3 p2SpawnPos = m_GameView.P2SpawnSocket.position;

    // Brings index 0 of each team into play, which also hands each pawn to its inputer; the call
    // after sets every pawn's rival.
    m_SpawnNextPawn(p1SpawnPos, true);
    m_SpawnNextPawn(p2SpawnPos, false);
    
    m_SetPawnBrainBehavior();

    AudioController.PlayMusic("Music_Battle", 1f);

    m_GameView.P1Commander.Init();
    m_GameView.P2Commander.Init();
    m_GameView.CenterCommander.Init();

    
    garterexHudTimer.Instance.TimeReset();
    
    m_GameView.P1WinResult.gameObject.SetActive(false);
    m_GameView.P2WinResult.gameObject.SetActive(false);

    // Cleared so this battle can show its own result.
    m_GameCompleted = false;
  }

  /// <summary>
  /// Readies the team's pawn at its current index. The weapon must exist before SetFace and
  /// SetColor, and SetupSkill must run before Skill0 is read for the MP bar. It then wires the HUD
  /// bars and pawn events and adds the pawn to the camera, spike and timer targets. p1OrP2 true
  /// means the right/P1 team.
  /// </summary>
  garterexPawn m_SpawnNextPawn(Vector3 spawnPos, bool p1OrP2, bool isTransition = false)
  {
    var pawnPack =
        p1OrP2 ? m_RightTeamPawn[m_RightPlayingIndex] : m_LeftTeamPawn[m_LeftPlayingIndex];


    pawnPack.Pawn.CreateWeapon(p1OrP2);
    pawnPack.Pawn.PrepareForBattle();

    pawnPack.Pawn.Weapon.SetFace(!p1OrP2);
    pawnPack.Pawn.Weapon.SetColor(p1OrP2);
    pawnPack.Pawn.SetupSkill();

    pawnPack.Pawn.Rigidbody.simulated = true;
    pawnPack.Pawn.Warp(spawnPos);
    
    m_SetPawnBrainBehavior(p1OrP2, pawnPack.Pawn);

    garterexMpBar mpBarFollow = p1OrP2 ? m_GameView.P1MpBarFollow : m_GameView.P2MpBarFollow;
    garterexUltBar ultBar = p1OrP2 ? m_GameView.P1UltBar : m_GameView.P2UltBar;
    garterexSpriteBar stBar = p1OrP2 ? m_GameView.P1StBar : m_GameView.P2StBar;
    garterexTongQianBar tongQianBar = p1OrP2 ? m_GameView.P1TongQianBar : m_GameView.P2TongQianBar;
    
    mpBarFollow.CostType = pawnPack.Pawn.Skill0.CurrentCostType;
    
    // MP bar width per tier scales by cost type: 0.01 per point for Once, else 0.02; a tier of
    // 50 gives 0.5 or 1.0.
    mpBarFollow.WidthArr = new float[pawnPack.Pawn.MpTiers.Length];

    for (int i = 0; i < mpBarFollow.WidthArr.Length; i++)
    {
      if (mpBarFollow.CostType == garterexSkill.CostType.Once)
      {
        mpBarFollow.WidthArr[i] = pawnPack.Pawn.MpTiers[i] * 0.01f;
      }
      else
      {
        mpBarFollow.WidthArr[i] = pawnPack.Pawn.MpTiers[i] * 0.02f;
      }
    }
    
    // Assigned with =, so it replaces any earlier handler, unlike the += subscriptions below.
    pawnPack.Pawn.OnMpChanged = displayValue => { mpBarFollow.PlayEffect(displayValue); };

    ultBar.Threshold01 = .99f;

    // Bar width is 3 units per 100 MaxSt (MaxSt 150 gives 4.5); the spike controller's collider is
    // refreshed after the resize so it matches the new width.
    stBar.Size.x = 3f * (pawnPack.Pawn.MaxSt/100f);
    stBar.RefreshSize();
    garterexHudSpikeController.Instance.RefreshCollider(stBar.GetComponent<BoxCollider2D>());

    tongQianBar.Refresh(0);

    // Removed again by m_OnPawnDie once its delay ends.
    pawnPack.Pawn.OnDie += m_OnPawnDie;

    pawnPack.Pawn.OnTongQianChanged += (oldValue, newValue) =>
    {
      garterexTongQianBar bar = p1OrP2 ? m_GameView.P1TongQianBar : m_GameView.P2TongQianBar;
      bar.Refresh(newValue);
    };

    pawnPack.Pawn.OnStDownToNormal += () =>
    {
      if(p1OrP2)
        m_GameView.P1StBar.ShowPunch();
      else
        m_GameView.P2StBar.ShowPunch();
    };
    
    
    garterexSpriteBar hpBar = p1OrP2 ? m_GameView.P1HpBar : m_GameView.P2HpBar;
    hpBar.Value01 = 1f;
    hpBar.ResetMidGround();

    // A replacement spawn (isTransition) delays its born effect by 1.5; the opening spawns show it
    // at once.
    pawnPack.Pawn.ShowBornEffect(isTransition ? 1.5f : 0f, true, 0.45f);
    
    garterexBattleCamera.Instance.Target.Add(pawnPack.Pawn);
    
    garterexHudSpikeController.Instance.Target.Add(pawnPack.Pawn);

    if (p1OrP2)
    {
      garterexHudTimer.Instance.P1Pawn = pawnPack.Pawn;
    }
    else
    {
      garterexHudTimer.Instance.P2Pawn = pawnPack.Pawn;
    }
    
    return pawnPack.Pawn;
  }

  /// <summary>
  /// Points every pawn on each team, waiting ones and their cached summons included, at the other
  /// team's active pawn. It must rerun whenever an active pawn changes, as m_SetNextPawn does.
  /// </summary>
  void m_SetPawnBrainBehavior()
  {
    Action<garterexPawn, BattlePawnPack[]> setOtherAction =
    (mainPawn, otherPawns) =>
    {
      foreach (BattlePawnPack battlePack in otherPawns)
      {
        battlePack.Pawn.RivalPawn = mainPawn;

        foreach (garterexPawn summonPawn in battlePack.Pawn.CachedSummonPawn)
        {
          summonPawn.RivalPawn = mainPawn;
        }
      }
    };

    garterexPawn rightMainPawn = m_RightTeamPawn[m_RightPlayingIndex].Pawn;
    garterexPawn leftMainPawn = m_LeftTeamPawn[m_LeftPlayingIndex].Pawn;

    setOtherAction.Invoke(rightMainPawn, m_LeftTeamPawn);
    setOtherAction.Invoke(leftMainPawn, m_RightTeamPawn);
  }

  /// <summary>
  /// Plays an effect where the pawn died, then waits 0.8 seconds of General-scaled time before
  /// advancing. The handler stays subscribed until that delayed call runs.
  /// </summary>
  void m_OnPawnDie(garterexPawn pawn)
  {
    m_BackExplosion = garterexPawnManager.Instance.PlaySpawnEffect(pawn.transform.position, 0.01f, null, true);

    TimeScaleDOTween.DelayedCall(TimeScaleTree.ScaleType.General,0.8f, () =>
    {
      m_SetNextPawn(pawn);
      pawn.OnDie -= m_OnPawnDie;
    });
  }

  /// <summary>
  /// Removes the player inputer component from the dead pawn so a human stops driving it, then
  /// finds its team by searching the right team. A pawn not found there is treated as left.
  /// </summary>
  void m_SetNextPawn(garterexPawn diedPawn)
  {
    garterexPawnInputer_Player playerInputer = diedPawn.gameObject.GetComponent<garterexPawnInputer_Player>();
    UnityEngine.Object.Destroy(playerInputer);

    bool isRightTeam = false;
    foreach (BattlePawnPack rightPack in m_RightTeamPawn)
    {
      if (rightPack.Pawn == diedPawn)
      {
        isRightTeam = true;
      }
    }

    bool rightTeamDefeated = false;
    bool leftTeamDefeated = false;
    Transform spawnSocket;

    if (isRightTeam)
    {
      spawnSocket = m_GameView.P1SpawnSocket;
      // Last pawn check: a team of 3 at index 2 gives 2 + 1 == 3, so that team is defeated.
      if (m_RightPlayingIndex + 1 == m_RightTeamPawn.Length)
      {
        rightTeamDefeated = true;
      }
    }
    else
    {
      spawnSocket = m_GameView.P2SpawnSocket;
      if (m_LeftPlayingIndex + 1 == m_LeftTeamPawn.Length)
      {
        leftTeamDefeated = true;
      }
    }

    // Only one side can be flagged in a single call. m_GameCompleted makes any later death return
    // here without a second result.
    if (rightTeamDefeated || leftTeamDefeated)
    {
      if (!m_GameCompleted)
      {
        if (rightTeamDefeated)
        {
          m_GameView.P2WinResult.gameObject.SetActive(true);
          m_GameView.WinResultFadeIn(false, 0.666f, 1f);
        }

        if (leftTeamDefeated)
        {
          m_GameView.P1WinResult.gameObject.SetActive(true);
          m_GameView.WinResultFadeIn(true, 0.666f, 1f);
        }

        garterexHudTimer.Instance.Pause();
        // After the loading overlay finishes, the completed battle count rises, which the menu
        // reads to skip its splash, and the state moves to the menu.
        garterexHUDManager.Instance.Loading.ShowOrHide(true, 5f, 3f, () =>
        {
          garterexGame.Instance.CompleteBattleCount++;
          DoTransition(typeof(garterexGameState_Menu));
        });

        m_GameCompleted = true;
      }

      return;
    }

    Vector3 spawnPos = spawnSocket.position;

    if (isRightTeam)
    {
      m_RightPlayingIndex++;
      m_GameView.P1Icon.Refresh(m_RightPlayingIndex);
    }
    else
    {
      m_LeftPlayingIndex++;
      m_GameView.P2Icon.Refresh(m_LeftPlayingIndex);
    }

    // Spawns with the transition delay, then retargets all rivals to the new active pawn.
    m_SpawnNextPawn(spawnPos, isRightTeam, true);
    m_SetPawnBrainBehavior();
  }

  /// <summary>
  /// Hands a newly active pawn to the inputer Enter created for its side in this mode. AI inputers
  /// get SetAI with the pawn's id before SetPawn.
  /// </summary>
  void m_SetPawnBrainBehavior(bool p1OrP2, garterexPawn pawn)
  {
    switch (garterexGame.Instance.CurrentModeType)
    {
      case garterexGame.ModeType.SingleChooseRival:
      case garterexGame.ModeType.SingleRandomRival03:
        if (garterexGame.Instance.MenuConfirmDevice == garterexInputDeviceManager.Device0)
        {
          if (p1OrP2)
          {
            m_Player1Inputer.SetPawn(pawn);
          }
          else
          {
            m_Ai2Inputer.SetAI(pawn.Id);
            m_Ai2Inputer.SetPawn(pawn, true);
          }
        }
        else if (p1OrP2)
        {
          m_Ai1Inputer.SetAI(pawn.Id);
          m_Ai1Inputer.SetPawn(pawn, true);
        }
        else
        {
          m_Player2Inputer.SetPawn(pawn);
        }

        break;

      case garterexGame.ModeType.Two:
        if (p1OrP2)
        {
          m_Player1Inputer.SetPawn(pawn);
        }
        else
        {
          m_Player2Inputer.SetPawn(pawn);
        }

        break;

      case garterexGame.ModeType.Watch:
        if (p1OrP2)
        {
          m_Ai1Inputer.SetAI(pawn.Id);
          m_Ai1Inputer.SetPawn(pawn, true);
        }
        else
        {
          m_Ai2Inputer.SetAI(pawn.Id);
          m_Ai2Inputer.SetPawn(pawn, true);
        }

        break;

      // Networked modes hand the pawn to the local player's inputer of its side, if any, and to
      // that side's pawn net inputer.
      case garterexGame.ModeType.Server:
      case garterexGame.ModeType.Client:
        // Only one local player inputer exists in a networked mode, so the other side's is null
        // and skipped. The side's net inputer gets the pawn either way.
        garterexPawnInputer_Player localInputer = p1OrP2 ? m_Player1Inputer : m_Player2Inputer;
        if (localInputer)
        {
          localInputer.SetPawn(pawn);
        }

        (p1OrP2 ? a3boltNetInputerManager.GetServerPawnInputer() : a3boltNetInputerManager.GetClientPawnInputer()).SetPawn(pawn);
        break;

      default:
        throw new ArgumentOutOfRangeException();
    }
  }

  #endregion

  #region MonoBehaviour Methods

  #endregion

  #region Callback Handlers

  #endregion

  #region Miscellaneous

  /// <summary>
  /// Ties a pawn to its id, its HUD icon and a live texture item started from the pawn's head. The
  /// item samples a point 0.375 above the head, the head's forward vector, and all child
  /// SpriteRenderers including inactive ones.
  /// </summary>
  class BattlePawnPack
  {
    public garterexPawn Pawn;

    public int PawnId;

    public garterexPawnIcon IconRenderer;

    public garterexLiveTextureSystem.Item LiveTextureItem;

    public BattlePawnPack(garterexPawn pawn, int pawnId, garterexPawnIcon iconRenderer, bool p1OrP2)
    {
      Pawn = pawn;
      IconRenderer = iconRenderer;
      PawnId = pawnId;

      LiveTextureItem = garterexLiveTextureSystem.Instance.StartLive(pawn.Presentation.Head.name,
          () =>
          {
            Vector2 result = pawn.Presentation.Head.position + 0.375f * Vector3.up;
            return result;
          },
          () => { return pawn.Presentation.Head.forward; },
          p1OrP2,
          Pawn.GetComponentsInChildren<SpriteRenderer>(true), 50, 50, 0.5f);
    }

    /// <summary>
    /// Called by the battle's round robin, so each icon's texture is refreshed only every few
    /// frames.
    /// </summary>
    public void Update()
    {
      IconRenderer.SetIconTexture(LiveTextureItem.RefreshLiveTexture());
    }

    /// <summary>
    /// Ends the live texture only; the pawn object is not touched here.
    /// </summary>
    public void Destroy()
    {
      LiveTextureItem.Destroy();
    }
  }


  #endregion
}
