/*
 * Conditional that succeeds when a 2D ray cast straight down from the pawn hits something on the
 * ground layer mask; the ray is as long as the weapon length cached in OnStart, and the
 * RaycastHit2D result converts to true only on a hit.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using TaskStatus = BehaviorDesigner.Runtime.Tasks.TaskStatus;

[TaskCategory("garterex")]
public class CheckGround : Conditional
{
    private garterexPawnInputer_BtAi _inputer;
    private float _weaponLength;

    public override void OnAwake()
    {
        _inputer = GetComponent<garterexPawnInputer_BtAi>();
    }

    public override void OnStart()
    {
        _weaponLength = _inputer.Pawn.Weapon.GetWeaponLength();
    }

    public override TaskStatus OnUpdate()
    {
        bool b = Physics2D.Raycast(_inputer.Pawn.transform.position, Vector3.down, _weaponLength
            , SRLayerMask.Ground);

        return b ? TaskStatus.Success : TaskStatus.Failure;
    }
}
