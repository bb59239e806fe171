/*
 * Queues battle event callbacks during a physics step and plays at most one category of them on
 * each FixedUpdate while the game is in battle state. HoldPendingEvent files each action in a
 * per-type list, stamped with the current battle frame. _Execute picks the first non-empty list in
 * the order die, to-down, big-hurt, ult, hp change; it runs one random action from the first four,
 * or every action for hp change. It then clears all lists, so lower-priority events from the same
 * step are dropped and never carried over.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class garterexBattleEventControlCenter : MonoBehaviour
{
    public enum BattleEventType
    {
        HpValueChange,
        BigHurt,
        ToDown,
        Die,
        Ult,
    }

    private struct BattleEvent
    {
        public int FrameCount;
        public Action Action;
    }

    private static garterexBattleEventControlCenter _inst;
    private readonly List<BattleEvent> _hpValueChangeList = new List<BattleEvent>();
    private int _battleFrame;
    private readonly List<BattleEvent> _bigHurtList = new List<BattleEvent>();
    private readonly List<BattleEvent> _toDownList = new List<BattleEvent>();
    private readonly List<BattleEvent> _dieList = new List<BattleEvent>();
    private readonly List<BattleEvent> _ultList = new List<BattleEvent>();

    public static garterexBattleEventControlCenter Instance
    {
        get { return _inst; }
    }

    private void Awake()
    {
        _inst = this;
    }

    /// <summary>
    /// Actions queued after this step's FixedUpdate run on the next one; an undefined type value
    /// throws ArgumentOutOfRangeException.
    /// </summary>
    public void HoldPendingEvent(BattleEventType type, Action action)
    {
        BattleEvent be;
        be.FrameCount = _battleFrame;
        be.Action = action;

        switch (type)
        {
            case BattleEventType.HpValueChange:
                _hpValueChangeList.Add(be);
                break;
            case BattleEventType.BigHurt:
                _bigHurtList.Add(be);
                break;
            case BattleEventType.ToDown:
                _toDownList.Add(be);
                break;
            case BattleEventType.Die:
                _dieList.Add(be);
                break;
            case BattleEventType.Ult:
                _ultList.Add(be);
                break;
            default:
                throw new ArgumentOutOfRangeException("type", type, null);
        }
    }

    private void FixedUpdate()
    {
        // Outside battle the frame counter resets and the lists are neither run nor cleared, so
        // anything queued then runs on the first battle step.
        if (!garterexGame.Instance.IsInBattleState())
        {
            _battleFrame = 0;
            return;
        }

        _battleFrame++;

        _Execute();
    }

    private void _Execute()
    {
        //死亡，击倒，受伤，必杀的优先权是顺序的
        if (_dieList.Count > 0)
        {
            _Action(_dieList, true);
        }
        else if (_toDownList.Count > 0)
        {
            _Action(_toDownList, true);
        }
        else if (_bigHurtList.Count > 0)
        {
            _Action(_bigHurtList, true);
        }
        else if (_ultList.Count > 0)
        {
            _Action(_ultList, true);
        }
        else if (_hpValueChangeList.Count > 0)
        {
            _Action(_hpValueChangeList, false);
        }


        ///确保播放特效不会超过节目单, 清理数据
        _dieList.Clear();
        _toDownList.Clear();
        _bigHurtList.Clear();
        _ultList.Clear();
        _hpValueChangeList.Clear();

    }

    private static void _Action(List<BattleEvent> list, bool random)
    {
        if (random)
        {
            // The int overload of Random.Range excludes its upper bound, so the index is always
            // valid; callers pass only non-empty lists.
            int index = UnityEngine.Random.Range(0, list.Count);
            list[index].Action.Invoke();
        }
        else
        {
            foreach (var kv in list)
            {
                kv.Action.Invoke();
            }
        }
    }
}
