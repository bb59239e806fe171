/*
 * Runs the character-select screen. Enter shows the select view and starts an entry coroutine.
 * That coroutine moves and zooms the camera, builds one live-texture item, icon and button per
 * pawn, and animates them in. It then calls DoStart, which binds each side's selector to local
 * player, AI or network inputers depending on the game mode. Each frame, Update lights the icon
 * under either unfinished selector's cursor and refreshes its live texture. Selectors report
 * progress through OnRefreshConfirm: in one-player modes it hands the other side to the same
 * player or an AI once one side finishes, and when both sides are done it stores the picks in the
 * pawn manager, disables input and starts the exit coroutine, which animates out, shows the
 * loading screen and transitions to battle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class garterexGameState_Select : b.BaseFSMState
{
    /// <summary>
    /// Set true for the duration of the entry and exit coroutines respectively.
    /// </summary>
    private bool isEntering;
    private bool isExiting;

    private garterexSelector p1Selector;
    private garterexSelector p2Selector;

    private garterexSelectorInputer_Player player1SelectorInputer;
    private garterexSelectorInputer_Player player2SelectorInputer;

    private garterexSelectorInputer_Ai ai1SelectorInputer;
    private garterexSelectorInputer_Ai ai2SelectorInputer;

    /// <summary>
    /// Parallel arrays indexed by pawn slot: element i of each refers to the same pawn as
    /// PlayerPawnPackArr[i] and view.Sockets[i]; all three are sized from the live-texture count in
    /// CoDo_OnEnter.
    /// </summary>
    private garterexLiveTextureSystem.Item[] allPawnLiveTextureItem;
    private garterexPawnIcon[] pawnIcons;
    private garterexSelectButton[] buttons;

    private garterexGame_SelectView view;

    public override void ReceiveMessage(object[] datas)
    {
    }

    /// <summary>
    /// Undoes what CoDo_OnEnter created; each slot is null-checked, and Unity's bool conversion
    /// also treats already-destroyed icons as false.
    /// </summary>
    public override void Exit()
    {
        garterexGame.Instance.Select.gameObject.SetActive(false);

        for (int i = 0; i < allPawnLiveTextureItem.Length; i++)
        {
            if (allPawnLiveTextureItem[i] != null)
                allPawnLiveTextureItem[i].Destroy();
        }

        for (int i = 0; i < pawnIcons.Length; i++)
        {
            if (pawnIcons[i])
                UnityEngine.Object.Destroy(pawnIcons[i].gameObject);
        }

        p1Selector.Clear();
        p2Selector.Clear();
        garterexPawnManager.Instance.ClearAllPawn();
        a3EffectPool.ClearAll();
    }


    public override void Update()
    {
        // Recomputes every icon's state each frame rather than reacting to selector events.
        for (int i = 0; i < pawnIcons.Length; i++)
        {
            if (pawnIcons[i])
            {
                bool isShow = false;
                // Selectors are only assigned in DoStart at the end of the entry coroutine, so
                // until then every unlocked icon stays Off.
                if (p1Selector != null && p2Selector != null)
                {
                    // An icon is highlighted when an initialised, not-yet-complete selector has
                    // its cursor on the matching button; a finished or uninitialised side never
                    // highlights anything.
                    isShow =
                        (p1Selector.Inited && !p1Selector.IsSelectComplete() && p1Selector.CurrentButton == buttons[i]) ||
                        (p2Selector.Inited && !p2Selector.IsSelectComplete() && p2Selector.CurrentButton == buttons[i]);
                }

                // Lock wins over highlight, so a locked pawn under a cursor still shows Lock,
                // though its live texture is still refreshed below.
                if (garterexPawnManager.Instance.PlayerPawnPackArr[i].Lock)
                {
                    pawnIcons[i].CurrentState = garterexPawnIcon.State.Lock;
                }
                else if (isShow)
                {
                    pawnIcons[i].CurrentState = garterexPawnIcon.State.On;
                }
                else // dark
                {
                    pawnIcons[i].CurrentState = garterexPawnIcon.State.Off;
                }

                // Only highlighted pawns get a fresh live texture every frame; the others keep the
                // one set when they were last highlighted or created.
                if (isShow)
                {
                    pawnIcons[i].SetIconTexture(allPawnLiveTextureItem[i].RefreshLiveTexture());
                }
            }
        }
    }

    public override void SetupDefinition(ref a.FSMStateType out_Type, ref List<Type> out_ValidTransitionTypeList)
    {
    }

    private IEnumerator CoDo_OnEnter()
    {
        isEntering = true;

        AudioController.PlayMusic("Music_Select");

        var cameraTransform = garterexBattleCamera.Instance.transform;
        // Camera pans to a random x in [-3, 3] at height 3.5 with its z kept, while zooming to
        // size 5, both over 1 s; the view is snapped to the same x/y so it sits centred on where
        // the camera ends up.
        Vector3 targetPos = new Vector3(UnityEngine.Random.Range(-3f, 3f), 3.5f, cameraTransform.position.z);
        TimeScaleDOTween.DOMove(TimeScaleTree.ScaleType.General, cameraTransform, targetPos, 1f);
        TimeScaleDOTween.To(TimeScaleTree.ScaleType.General, () => garterexBattleCamera.Instance.GetSize(), (a) => { garterexBattleCamera.Instance.SetSize(a); }, 5f, 1f);
        view.transform.position = new Vector3(targetPos.x, targetPos.y, view.transform.position.z);
        // Live textures come first because their count sizes the icon and button arrays.
        allPawnLiveTextureItem = garterexPawnManager.Instance.CreateAllPawnLiveTextureItem();
        pawnIcons = new garterexPawnIcon[allPawnLiveTextureItem.Length];
        buttons = new garterexSelectButton[allPawnLiveTextureItem.Length];

        yield return TimeScaleTree.WaitForSeconds(0.4f, TimeScaleTree.ScaleType.General);

        for (int i = 0; i < allPawnLiveTextureItem.Length; i++)
        {
            // Requires view.Sockets to have at least as many entries as there are pawns, each with
            // a garterexSelectButton.
            buttons[i] = view.Sockets[i].GetComponent<garterexSelectButton>();
            pawnIcons[i] = GameObject.Instantiate(garterexPawnManager.Instance.PawnIconPrefab).GetComponent<garterexPawnIcon>();
            pawnIcons[i].transform.parent = buttons[i].transform;
            pawnIcons[i].transform.localPosition = Vector3.zero;
            pawnIcons[i].SetIconTexture(allPawnLiveTextureItem[i].RefreshLiveTexture());

            // Icons pop in staggered 0.08 s apart: they start at 125% scale, shrink to 90% over
            // 0.5 s, then settle at the original scale over 0.3 s; e.g. icon i = 3 waits 0.24 s
            // and finishes 0.8 s later, at 1.04 s.
            var delay = i * 0.08f;
            var originScale = pawnIcons[i].transform.localScale;
            pawnIcons[i].transform.localScale = originScale * 1.25f;
            var seq = TimeScaleDOTween.Sequence(TimeScaleTree.ScaleType.General);
            seq.SetDelay(delay);
            seq.Append(TimeScaleDOTween.DOScale(TimeScaleTree.ScaleType.General, pawnIcons[i].transform, originScale * 0.9f, 0.5f).SetEase(Ease.InOutQuad));
            seq.Append(TimeScaleDOTween.DOScale(TimeScaleTree.ScaleType.General, pawnIcons[i].transform, originScale, 0.3f).SetEase(Ease.Linear));
            pawnIcons[i].FadeIn(delay, 0.5f);
        }

        view.Ground.gameObject.SetActive(true);
        // With From(), the ground rises from -7.95 (0.2 below -7.75) to -7.75 and fades in from
        // alpha 0, both starting after 0.55 s.
        view.Ground.transform.localPosition = new Vector3(0, -7.75f, 0);
        var currentY = view.Ground.transform.localPosition.y;
        TimeScaleDOTween.DOLocalMoveY(TimeScaleTree.ScaleType.General, view.Ground.transform, currentY - 0.2f, 0.5f).From().SetEase(Ease.InOutQuad).SetDelay(0.55f);
        TimeScaleDOTween.DOFade(TimeScaleTree.ScaleType.General, view.Ground.transform.GetComponent<SpriteRenderer>(), 0, 0.5f).From().SetEase(Ease.InOutQuad).SetDelay(0.55f);

        // This wait covers the ground tween (0.55 s delay plus 0.5 s), so input is bound only
        // after the screen has settled.
        yield return TimeScaleTree.WaitForSeconds(1.2f, TimeScaleTree.ScaleType.General);

        // Until DoStart runs, no selector or inputer is bound, so input during the entry animation
        // is ignored.
        DoStart();

        isEntering = false;
    }

    private IEnumerator CoDo_OnExit()
    {
        isExiting = true;

        // Together with the inner wait this gives 0.8 s before anything animates out.
        yield return TimeScaleTree.WaitForSeconds(0.5f, TimeScaleTree.ScaleType.General);

        {
            yield return TimeScaleTree.WaitForSeconds(0.3f, TimeScaleTree.ScaleType.General);

            for (int i = 0; i < pawnIcons.Length; i++)
            {
                // Icons fade out and rise 1.2 units over 0.4 s, staggered 0.05 s apart.
                var delay = i * 0.05f;
                pawnIcons[i].FadeOut(delay, 0.4f);
                var pos = pawnIcons[i].transform.position.y;
                TimeScaleDOTween.DOMoveY(TimeScaleTree.ScaleType.General, pawnIcons[i].transform, pos + 1.2f, 0.4f).SetDelay(delay);
            }


            // Every sprite under both selector objects, cursors and results included, fades out
            // while rising 0.66 units.
            var allR = view.P1Select.GetComponentsInChildren<SpriteRenderer>();
            foreach (var sr in allR)
            {
                TimeScaleDOTween.DOFade(TimeScaleTree.ScaleType.General, sr, 0, 0.4f);
                TimeScaleDOTween.DOMoveY(TimeScaleTree.ScaleType.General, sr.transform, sr.transform.position.y + 0.66f, 0.4f);
            }
            allR = view.P2Select.GetComponentsInChildren<SpriteRenderer>();
            foreach (var sr in allR)
            {
                TimeScaleDOTween.DOFade(TimeScaleTree.ScaleType.General, sr, 0, 0.4f);
                TimeScaleDOTween.DOMoveY(TimeScaleTree.ScaleType.General, sr.transform, sr.transform.position.y + 0.66f, 0.4f);
            }

            var currentY = view.Ground.transform.localPosition.y;
            // Ground sinks 2 units and is deactivated once its tween completes, ready for the next
            // entry to reposition it.
            TimeScaleDOTween.DOLocalMoveY(TimeScaleTree.ScaleType.General, view.Ground.transform, currentY - 2f, 0.5f).SetDelay(0.1f).SetEase(Ease.Linear).OnComplete(() =>
            {
                view.Ground.gameObject.SetActive(false);
            });

            // Camera zooms back to size 7.5 and recentres x/y to 0 over 3 s; the tweens are kept
            // so the loading callback can stop them before the battle state starts.
            var tween0 = TimeScaleDOTween.To(TimeScaleTree.ScaleType.General, () => garterexBattleCamera.Instance.GetSize(), (a) => { garterexBattleCamera.Instance.SetSize(a); }, 7.5f, 3f);
            var tween1 = TimeScaleDOTween.DOMove(TimeScaleTree.ScaleType.General, garterexBattleCamera.Instance.transform, new Vector3(0, 0, garterexBattleCamera.Instance.transform.position.z), 3f);
            yield return TimeScaleTree.WaitForSeconds(0.25f, TimeScaleTree.ScaleType.General);

            var maskRenderer = garterexGame.Instance.MaskRenderer;
            // Mask fades to transparent black over 1.5 s.
            TimeScaleDOTween.DOColor(TimeScaleTree.ScaleType.General, maskRenderer, new Color(0, 0, 0, 0), 1.5f);

            yield return TimeScaleTree.WaitForSeconds(0.7f, TimeScaleTree.ScaleType.General);

            p1Selector.DeactiveAllResult();
            p2Selector.DeactiveAllResult();

            // The transition to the battle state happens only inside the loading callback;
            // Kill(false) stops the camera tweens in place rather than jumping them to their end
            // values.
            garterexHUDManager.Instance.Loading.ShowOrHide(true, 0f, 1f, () =>
            {
                tween0.Kill(false);
                tween1.Kill(false);
                DoTransition(typeof(garterexGameState_Battle), null);

                isExiting = false;
            });
        }
    }

    public override void Enter()
    {
        // The view is cached before the coroutine starts because CoDo_OnEnter uses it immediately;
        // the coroutine itself is hosted on the garterexGame instance.
        view = garterexGame.Instance.SelectView;
        garterexGame.Instance.Select.gameObject.SetActive(true);
        garterexGame.Instance.StartCoroutine(CoDo_OnEnter());
    }

    private void DoStart()
    {
        // Links the two selectors as each other's rival and routes both refresh events to
        // OnRefreshConfirm before any side is initialised.
        p1Selector = garterexGame.Instance.SelectView.P1Select.GetComponent<garterexSelector>();
        p2Selector = garterexGame.Instance.SelectView.P2Select.GetComponent<garterexSelector>();
        p1Selector.OnRefreshConfirm = OnRefreshConfirm;
        p2Selector.OnRefreshConfirm = OnRefreshConfirm;
        p1Selector.Rival = p2Selector;
        p2Selector.Rival = p1Selector;

        // 选人界面脚本 lifetime 区分
        {
            p1Selector.enabled = true;
            p2Selector.enabled = true;

            // P1 starts on button 0 and P2 on button 3, so at least four pawn buttons are needed.
            var p1StartButton = buttons[0];
            var p2StartButton = buttons[3];

            // The Local ones bind local players; the Server and Client ones bind the Bolt inputers, which
            // accept a null device for the remote side.
            Action<garterexInputDevice> bindP1Local =
                (device) =>
                {
                    // Each binder initialises its selector first, then attaches an inputer to it.
                    p1Selector.Init(p1StartButton, true, buttons);
                    player1SelectorInputer = garterexSelectorInputer_Player.Create(device);
                    player1SelectorInputer.SetSelector(p1Selector);
                };
            Action<garterexInputDevice> bindP2Local =
                (device) =>
                {
                    p2Selector.Init(p2StartButton, false, buttons);
                    player2SelectorInputer = garterexSelectorInputer_Player.Create(device);
                    player2SelectorInputer.SetSelector(p2Selector);
                };
            Action<garterexInputDevice> bindP1Server =
                (device) =>
                {
                    p1Selector.Init(p1StartButton, true, buttons);
                    a3boltNetInputerManager.GetServerSelectorInputer().SetDevice(device);
                    a3boltNetInputerManager.GetServerSelectorInputer().SetSelector(p1Selector);
                };
            Action<garterexInputDevice> bindP2Client =
                (device) =>
                {
                    p2Selector.Init(p2StartButton, false, buttons);
                    a3boltNetInputerManager.GetClientSelectorInputer().SetDevice(device);
                    a3boltNetInputerManager.GetClientSelectorInputer().SetSelector(p2Selector);
                };

            // In one-player modes only the side of the device that confirmed in the menu is bound:
            // Device0 drives P1, and any other device makes Device1 drive P2; OnRefreshConfirm
            // sets up the other side later.
            switch (garterexGame.Instance.CurrentModeType)
            {
                case garterexGame.ModeType.SingleChooseRival:
                case garterexGame.ModeType.Watch:
                case garterexGame.ModeType.SingleRandomRival03:
                    if (garterexGame.Instance.MenuConfirmDevice == garterexInputDeviceManager.Device0)
                    {
                        bindP1Local(garterexInputDeviceManager.Device0);
                    }
                    else
                    {
                        bindP2Local(garterexInputDeviceManager.Device1);
                    }
                    break;
                // Both sides are bound up front, one device each.
                case garterexGame.ModeType.Two:
                    bindP1Local(garterexInputDeviceManager.Device0);
                    bindP2Local(garterexInputDeviceManager.Device1);
                    break;

                // network
                case garterexGame.ModeType.Server:
                    // The Server drives P1 with its confirming device and leaves P2's device null;
                    // the Client case mirrors this for P2.
                    bindP1Server(garterexGame.Instance.MenuConfirmDevice);
                    bindP2Client(null);
                    break;
                case garterexGame.ModeType.Client:
                    bindP1Server(null);
                    bindP2Client(garterexGame.Instance.MenuConfirmDevice);
                    break;
                default:
                    // Any mode not listed here is rejected rather than left with no input.
                    throw new ArgumentOutOfRangeException();
            }
        }
    }

    private void DoEnd()
    {
        // 选人界面脚本 lifetime 区分
        {
            // Disables both selectors and destroys whichever player or AI inputers were created;
            // the checks skip those never created for the current mode.
            p1Selector.enabled = false;
            p2Selector.enabled = false;

            if (player1SelectorInputer)
                player1SelectorInputer.Destroy();
            if (player2SelectorInputer)
                player2SelectorInputer.Destroy();
            if (ai1SelectorInputer)
                ai1SelectorInputer.Destroy();
            if (ai2SelectorInputer)
                ai2SelectorInputer.Destroy();
        }
    }

    private void OnRefreshConfirm(bool isP1)
    {
        switch (garterexGame.Instance.CurrentModeType)
        {
            case garterexGame.ModeType.SingleChooseRival:
            case garterexGame.ModeType.Watch:
                // check p2
                if (p1Selector.IsSelectComplete() && !p2Selector.Inited)
                {
                    var p2StartButton = buttons[3];
                    p2Selector.Init(p2StartButton, false, buttons);
                    player1SelectorInputer.SetSelector(p2Selector);
                }
                // check p1
                if (p2Selector.IsSelectComplete() && !p1Selector.Inited)
                {
                    var p1StartButton = buttons[0];
                    p1Selector.Init(p1StartButton, true, buttons);
                    player2SelectorInputer.SetSelector(p1Selector);
                }
                break;
            case garterexGame.ModeType.Two:
            // Both sides are bound from the start in these modes, so nothing is handed over.
            case garterexGame.ModeType.Server:
            case garterexGame.ModeType.Client:
                break;
            case garterexGame.ModeType.SingleRandomRival03:
                // check p2
                if (p1Selector.IsSelectComplete() && !p2Selector.Inited)
                {
                    var p2StartButton = buttons[3];
                    p2Selector.Init(p2StartButton, false, buttons);
                    ai2SelectorInputer = garterexSelectorInputer_Ai.Create();
                    ai2SelectorInputer.SetSelector(p2Selector);
                }
                // check p1
                if (p2Selector.IsSelectComplete() && !p1Selector.Inited)
                {
                    var p1StartButton = buttons[0];
                    p1Selector.Init(p1StartButton, true, buttons);
                    ai1SelectorInputer = garterexSelectorInputer_Ai.Create();
                    ai1SelectorInputer.SetSelector(p1Selector);
                }
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        // check Complete
        if (p1Selector.IsSelectComplete() && p2Selector.IsSelectComplete())
        {
            p1Selector.GetResultIndexList(out garterexPawnManager.Instance.P1SelectPawnIndexList, out garterexPawnManager.Instance.P1SelectPawnSkinList);
            p2Selector.GetResultIndexList(out garterexPawnManager.Instance.P2SelectPawnIndexList, out garterexPawnManager.Instance.P2SelectPawnSkinList);
            DoEnd();
            garterexGame.Instance.StartCoroutine(CoDo_OnExit());
        }
    }
}
