/*
 * Rolls a dice head and drops TongQianCount coin props in a timed sequence driven by a coroutine
 * on the owner. OnAwakeBuff starts InternalProcess, which sets the head state, drops each coin 0.3
 * s apart and finally sets _over. Updates return true once _over is set. On destroy the head goes
 * to Crazy if the owner is alive and holds garterexBuff_QKYZ, otherwise back to Rotating.
 */
using System;

using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class garterexBuff_DiceGacha : garterexBuff {
    public int      TongQianCount;
    public GameObject TongQianPrefab;

    [NonSerialized]
    public float    StartSpeed;

    [NonSerialized]
    public Vector2  DistanceIntervalMinMax = new Vector2(0.9f, 1.2f);
    [NonSerialized]
    public float    VelocityInheritMultiplier = 0.333f;

    bool            _over;
    garterexDiceHead    _head;

    public override BuffType GetBuffType() {
        return BuffType.DiscardSelf;
    }

    protected override void OnAwakeBuff() {
        _head = Owner.Weapon.GetComponentInChildren<garterexDiceHead>();
        _over = false;

        // Coroutine runs on the owner, so its timing does not depend on this buff's update calls.
        Owner.StartCoroutine(InternalProcess());
    }

    protected override bool OnUpdateBuff(float deltaTime) {
        if (_over) {
            return true;
        }

        return false;
    }

    protected override void OnDestroyBuff() {
        if (Owner.Alive && Owner.HasBuff<garterexBuff_QKYZ>()) {
            _head.CurrentState = garterexDiceHead.State.Crazy;
        }
        else {
            _head.CurrentState = garterexDiceHead.State.Rotating;
        }
    }

    IEnumerator InternalProcess() {
        a3EffectPool.Spawn("DiceGacha", Owner.Weapon.WeaponRenderer.bounds.center, Quaternion.identity);

        // Coin count maps straight onto the enum order: 1 coin gives state 0, 3 coins give state
        // 2.
        _head.CurrentState = (garterexDiceHead.State)(TongQianCount - 1);
        _head.ShowPunch();
        yield return TimeScaleTree.WaitForSeconds(0.3f, TimeScaleTree.ScaleType.General);

        for (var i = 0; i < TongQianCount; ++i) {
            DropOneTongQian(i);
            yield return TimeScaleTree.WaitForSeconds(0.3f, TimeScaleTree.ScaleType.General);
        }

        // Total run for 3 coins is 0.3 + 3 × 0.3 + 0.05 = 1.25 s on the General time scale.
        yield return TimeScaleTree.WaitForSeconds(0.05f, TimeScaleTree.ScaleType.General);

        _over = true;
    }

    void DropOneTongQian(int index) {
        AudioController.Play("TongQianBorn");

        var socketPos = (Vector2)garterexGame.Instance.BattleView.GetAssistSocket(Owner.Team).position;
        // Team 0 lays coins to the right, any other team to the left.
        var sideDir =  (Owner.Team == 0) ? Vector2.right : Vector2.left;
        var startVelocity =(Vector3)( Vector2.up * StartSpeed);

        var distance = UnityEngine.Random.Range(DistanceIntervalMinMax.x, DistanceIntervalMinMax.y);
        // Distance is re-rolled per coin and multiplied by index, so coin 0 lands on the socket
        // and coin 2 between 1.8 and 2.4 units away.
        socketPos += sideDir * distance * index;

        a3EffectPool.Spawn("ExplosionTongQian", socketPos, Quaternion.identity);
        a3EffectPool.Spawn("ExplosionTongQian", Owner.Weapon.WeaponRenderer.bounds.center, Quaternion.identity);

        var tongQian = UnityEngine.Object.Instantiate(TongQianPrefab, socketPos, Quaternion.identity);
        var prop = tongQian.GetComponent<garterexProp>();
        prop.Init(Owner, startVelocity);
    }
}
