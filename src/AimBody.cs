/*
 * Behavior-tree action that, for StayTime seconds measured on TimeScaleTree.GeneralTimeSinceLoad,
 * points the pawn's weapon joystick at a spot 0.456 units above the rival pawn and picks a rotate
 * direction toward it on every update. Both inputs are zeroed when the time runs out and again in
 * OnEnd, so an aborted task leaves no aim input latched.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using TaskStatus = BehaviorDesigner.Runtime.Tasks.TaskStatus;

[TaskCategory("garterex")]
public class AimBody : Action
{
    private garterexPawnInputer_BtAi _inputer;
    private float _startDoingActionTime;
    public float StayTime = 1;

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
        _StopDown();
    }

    public override TaskStatus OnUpdate()
    {
        if (TimeScaleTree.GeneralTimeSinceLoad - _startDoingActionTime >= StayTime)
        {
            _StopDown();
            return TaskStatus.Success;
        }
        else
        {
            _StartDown();
            return TaskStatus.Running;
        }
    }

    public override void OnDrawGizmos()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawLine(_inputer.Pawn.RivalPawn.transform.position + Vector3.up * 0.456f, _inputer.Pawn.Weapon.transform.position);
        Gizmos.color = Color.white;
    }

    void _StartDown()
    {
        //武器顶部指向敌方
        Vector3 inputV3 = _inputer.Pawn.RivalPawn.transform.position + Vector3.up * 0.456f - _inputer.Pawn.Weapon.transform.position;
        _inputer.PendingWeaponJoystick = inputV3.normalized;
        // SignedAngle works in the x/y plane from the weapon's right axis: with right at (1,0) and
        // the target at (0,1) it gives 90, so the direction is 1, while (0,-1) gives -90 and -1;
        // Mathf.Sign returns 1 for an angle of exactly 0 too.
        float dir = Vector2.SignedAngle(_inputer.Pawn.Weapon.transform.right, inputV3);
        _inputer.PendingWeaponRotateDir = (int)Mathf.Sign(dir);
    }

    void _StopDown()
    {
        _inputer.PendingWeaponRotateDir = 0;
        _inputer.PendingWeaponJoystick = Vector2.zero;
    }
}
