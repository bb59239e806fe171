/*
 * Holds the battle HUD bars, icons and spawn sockets for both players, plus small helpers:
 * choosing a team's assist socket, animating a win banner in, and toggling the follow Mp bars.
 */
using DG.Tweening;
using UnityEngine;

public class garterexGame_BattleView : MonoBehaviour
{
    public garterexSpriteBar P1HpBar;
    public garterexSpriteBar P2HpBar;
    public garterexMpBar P1MpBar;
    public garterexMpBar P2MpBar;
    public garterexMpBar P1MpBarFollow;
    public garterexMpBar P2MpBarFollow;
    public garterexBattleIcon P1Icon;
    public garterexBattleIcon P2Icon;
    public garterexUltBar P1UltBar;
    public garterexUltBar P2UltBar;
    public Transform P1SpawnSocket;
    public Transform P2SpawnSocket;
    public Transform P1AssistSocket;
    public Transform P2AssistSocket;
    public Transform[] P1WaitingPosSocket;
    public Transform[] P2WaitingPosSocket;
    public garterexSpriteBar P1StBar;
    public garterexSpriteBar P2StBar;
    public garterexDynamicHudCommander P1Commander;
    public garterexDynamicHudCommander P2Commander;
    public garterexDynamicHudCommander CenterCommander;
    public Transform P1Follow;
    public Transform P2Follow;
    public Transform P1Team;
    public Transform P2Team;
    public Transform P1WinResult;
    public Transform P2WinResult;
    public garterexTongQianBar P1TongQianBar;
    public garterexTongQianBar P2TongQianBar;

    /// <summary>
    /// Only P1 and P2 are valid; any other TeamType throws ArgumentOutOfRangeException.
    /// </summary>
    public Transform GetAssistSocket(garterexPawn.TeamType teamType)
    {
        switch (teamType)
        {
            case garterexPawn.TeamType.P1:
                return this.P1AssistSocket;
            case garterexPawn.TeamType.P2:
                return this.P2AssistSocket;
            default:
                throw new System.ArgumentOutOfRangeException("teamType", teamType, null);
        }
    }

    /// <summary>
    /// From() starts each tween at the given value and ends at the current one, so each sprite
    /// fades in from alpha 0 and rises 0.25 units; e.g. a sprite at local y 2 starts at 1.75. Both
    /// tweens wait the delay on the General time scale.
    /// </summary>
    public void WinResultFadeIn(bool p1, float fadeDuration = 0.666f, float delay = 1f)
    {
        var teamWinResult = p1 ? this.P1WinResult : this.P2WinResult;
        var spriteRenderers = teamWinResult.GetComponentsInChildren<SpriteRenderer>();
        foreach (var spriteRenderer in spriteRenderers)
        {
            TimeScaleDOTween.DOFade(TimeScaleTree.ScaleType.General, spriteRenderer, 0f, fadeDuration).From().SetDelay(delay);
            TimeScaleDOTween.DOLocalMoveY(TimeScaleTree.ScaleType.General, spriteRenderer.transform, spriteRenderer.transform.localPosition.y - 0.25f, fadeDuration, false).From().SetDelay(delay);
        }
    }
    /// <summary>
    /// Toggles both players' follow bars together.
    /// </summary>
    public void ShowHideFollowBar(bool show)
    {
        this.P1MpBarFollow.gameObject.SetActive(show);
        this.P2MpBarFollow.gameObject.SetActive(show);
    }
}
