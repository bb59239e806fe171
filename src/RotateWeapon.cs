/*
 * A behavior-tree action that keeps steering the pawn's weapon rotation through its AI inputer for
 * StayTime seconds, then clears that input and reports success. OnAwake caches the inputer and
 * OnStart stamps the start time on TimeScaleTree's general clock. Each OnUpdate either writes a
 * rotate sign and joystick vector through _MoveToRange, or stops once the time is up. OnEnd also
 * clears the pending input, so an interrupted task leaves no rotation behind.
 */
using System;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.AI;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using TaskStatus = BehaviorDesigner.Runtime.Tasks.TaskStatus;


[TaskCategory("garterex")]
public class RotateWeapon : BehaviorDesigner.Runtime.Tasks.Action
{
    public enum RotateDir
    {
        Down,
        Up,
    }

    public RotateDir Dir;
    public float StayTime = 1.0f;
    private garterexPawnInputer_BtAi _inputer;

    private float _startDoingActionTime;

    //-----------------------------------------------------//
    public override void OnAwake()
    {
        _inputer = GetComponent<garterexPawnInputer_BtAi>();
    }

    public override void OnStart()
    {
        _startDoingActionTime = TimeScaleTree.GeneralTimeSinceLoad;
    }
    public override void OnEnd()
    {
        StopMove();
    }

    public override TaskStatus OnUpdate()
    {
        // Elapsed time is measured on the same clock OnStart used; a StayTime of zero or less
        // succeeds on the first update without writing any rotation.
        if (TimeScaleTree.GeneralTimeSinceLoad - _startDoingActionTime >= StayTime)
        {
            StopMove();

            return TaskStatus.Success;
        }

        _MoveToRange(Dir == RotateDir.Down);

        return TaskStatus.Running;
    }


    private void _MoveToRange(bool downOrUp)
    {
        // Only the horizontal sign of the vector from this pawn's weapon to the rival's weapon is
        // used, to pick which way "down" turns.
        Vector3 direction = _inputer.Pawn.RivalPawn.Weapon.transform.position
                            - _inputer.Pawn.Weapon.transform.position;

        bool oppositeRival = direction.x > 0;
        if (oppositeRival)
        {
            // With the rival's weapon on the +x side, Down gives rotate dir -1 and a joystick
            // equal to the weapon's right axis turned -90 degrees about z; Up gives +1 and +90
            // degrees.
            _inputer.PendingWeaponRotateDir = downOrUp ? -1 : 1;
            _inputer.PendingWeaponJoystick = Quaternion.AngleAxis(
                90 * (downOrUp ? -1 : 1), Vector3.forward) * _inputer.Pawn.Weapon.transform.right;
        }
        else
        {
            // The signs are mirrored on the other side: Down gives +1 and +90 degrees, so the
            // weapon turns the same visual way when facing the other direction.
            _inputer.PendingWeaponRotateDir = downOrUp ? 1 : -1;
            _inputer.PendingWeaponJoystick = Quaternion.AngleAxis(
                90 * (downOrUp ? 1 : -1), Vector3.forward) * _inputer.Pawn.Weapon.transform.right;
        }
    }

    private void _MoveToRival()
    {
        Vector3 direction = _inputer.Pawn.RivalPawn.Weapon.transform.position
                            - _inputer.Pawn.Weapon.transform.position;
        _inputer.PendingWeaponJoystick = direction.normalized;
    }

    private void StopMove()
    {
        // Zero rotate dir and a zero joystick are written together so the inputer has no leftover
        // direction.
        _inputer.PendingWeaponRotateDir = 0;
        _inputer.PendingWeaponJoystick = Vector2.zero;
    }
}
