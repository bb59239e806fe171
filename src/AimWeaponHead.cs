/*
 * Behavior-tree action that, for StayTime seconds, aims the pawn's weapon at the rival's weapon on
 * every update, writing a normalized joystick direction and a rotate sign into the AI inputer, and
 * zeroes both on success or when the task ends.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using TaskStatus = BehaviorDesigner.Runtime.Tasks.TaskStatus;

[TaskCategory("garterex")]
public class AimWeaponHead : Action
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

    void _StartDown()
    {
        //武器顶部指向敌方
        Vector3 inputV3 = _inputer.Pawn.RivalPawn.Weapon.WeaponCollider.bounds.center - _inputer.Pawn.Weapon.transform.position;
        _inputer.PendingWeaponJoystick = inputV3.normalized;
        float dir = Vector2.SignedAngle(_inputer.Pawn.Weapon.transform.right, inputV3);
        _inputer.PendingWeaponRotateDir = (int)Mathf.Sign(dir);
    }

    void _StopDown()
    {
        _inputer.PendingWeaponRotateDir = 0;
        _inputer.PendingWeaponJoystick = Vector2.zero;
    }
}
