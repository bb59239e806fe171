/*
 * Base for skill assets bound to a pawn through Setup, which must come before Check or Cost use
 * Owner. Check tests the cooldown, that the pawn isn't down and its resource for the cost type;
 * Cost charges that resource and restarts the cooldown; Activate runs the subclass's OnEnter.
 */
using System;
using UnityEngine;

public abstract class garterexSkill : ScriptableObject
{
    public CostType CurrentCostType;
    private float _cdTimer;
    protected garterexPawn Owner;
    [NonSerialized] public float UltCost = 99f;
    public float Cd = 0.1f;

    public void Setup(garterexPawn owner)
    {
        Owner = owner;
        OnSetup();
    }

    public bool Check()
    {
        var cdReady = _cdTimer <= 0.0;
        var notDown = Owner.CurrentStState != garterexPawn.StState.Down;
        switch (CurrentCostType)
        {
            case CostType.Once:
            {
                // Once and KeepWithThreshold need the first MP tier, Keep needs 5 MP and Ult needs
                // UltCost; an unknown type throws.
                var enoughMp = Owner.CurrentMp >= Owner.MpTiers[0];
                return cdReady && enoughMp && notDown;
            }
            case CostType.Keep:
            {
                var enoughMp = Owner.CurrentMp >= 5f;
                return cdReady && enoughMp && notDown;
            }
            case CostType.KeepWithThreshold:
            {
                var enoughMp = Owner.CurrentMp >= Owner.MpTiers[0];
                return cdReady && enoughMp && notDown;
            }
            case CostType.Ult:
            {
                var enoughUlt = Owner.CurrentUlt >= UltCost;
                return cdReady && enoughUlt && notDown;
            }
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    public void Cost()
    {
        switch (CurrentCostType)
        {
            case CostType.Once:
                // Once spends the tier of the current MP level, not the first tier that Check
                // required; the Keep types charge nothing here.
                Owner.GetCurrentMpInfo(out var level, out var _);
                Owner.ChangeMp(-Owner.MpTiers[level], level);
                break;
            case CostType.Keep:
                break;
            case CostType.KeepWithThreshold:
                break;
            case CostType.Ult:
                Owner.ChangeUlt(-UltCost);
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        _cdTimer = Cd;
    }

    public void Activate()
    {
        OnEnter();
    }

    protected virtual void OnEnter()
    {
    }

    protected virtual void OnSetup()
    {
    }

    public void UpdateCd(float deltaTime)
    {
        // Counts down only while positive, so it can end slightly below zero: Cd 0.1 with 0.016
        // steps reaches -0.012 after seven calls.
        if (_cdTimer > 0.0) _cdTimer -= deltaTime;
    }

    public enum CostType
    {
        Once,
        Keep,
        KeepWithThreshold,
        Ult
    }
}
